/*
 * Feeds UsbInfo a file of WMI-style records through WMI_DATA_FILE. It checks that only USB disks
 * are listed and that each is joined to its serial number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using si.renvilio.net.utils.usb;
using Xunit;

namespace Backend.Tests
{
	public class UsbInfoTests
	{
		[Fact]
		public void ListsUsbDisksAndDevicesWithSerials()
		{
			using (TempDir dir = new TempDir())
			{
				// Each line is a class name followed by Name=Value pairs, split on |. Disk 0 is
				// SCSI and disk 3 has no serial.
				File.WriteAllLines(dir.File("wmi.txt"), new[] {
					@"Win32_DiskDrive|DeviceID=\\.\PHYSICALDRIVE0|InterfaceType=SCSI",
					@"Win32_DiskDrive|DeviceID=\\.\PHYSICALDRIVE1|InterfaceType=USB",
					@"Win32_DiskDrive|DeviceID=\\.\PHYSICALDRIVE2|InterfaceType=USB",
					@"Win32_DiskDrive|DeviceID=\\.\PHYSICALDRIVE3|InterfaceType=USB",
					@"Win32_PhysicalMedia|Tag=\\.\PHYSICALDRIVE0|SerialNumber=S0",
					@"Win32_PhysicalMedia|Tag=\\.\PHYSICALDRIVE1|SerialNumber=AA11",
					@"Win32_PhysicalMedia|Tag=\\.\PHYSICALDRIVE2|SerialNumber=BB22",
					@"Win32_PhysicalMedia|Tag=\\.\PHYSICALDRIVE3",
				});
				// The variable is cleared in finally so that other tests do not read this file.
				Environment.SetEnvironmentVariable("WMI_DATA_FILE", dir.File("wmi.txt"));
				try
				{
					UsbInfo usb = new UsbInfo();
					// Nothing is listed until a refresh has run.
					Assert.Empty(usb.UsbDiskIdList());
					Assert.True(usb.UsbDiskRefresh());
					Assert.True(usb.UsbDeviceRefresh());
					string[] ids = { @"\\.\PHYSICALDRIVE1", @"\\.\PHYSICALDRIVE2", @"\\.\PHYSICALDRIVE3" };
					Assert.Equal(ids, usb.UsbDiskIdList());
					Assert.Equal(ids, usb.UsbDeviceIdList());
					Assert.Equal("BB22", usb.UsbDiskInfoById(ids[1]).serial);
					Assert.Equal(ids[0], usb.UsbDeviceInfoById(ids[0]).id);
					Assert.Equal("AA11", usb.UsbDeviceInfoById(ids[0]).serial);
					// A media record without SerialNumber leaves serial null.
					Assert.Null(usb.UsbDiskInfoById(ids[2]).serial);
					Assert.Null(usb.UsbDeviceInfoById(ids[2]).serial);
					// The SCSI disk is filtered out, so its id is not a key.
					Assert.Throws<KeyNotFoundException>(() => usb.UsbDiskInfoById(@"\\.\PHYSICALDRIVE0"));
					Assert.Throws<KeyNotFoundException>(() => usb.UsbDeviceInfoById(@"\\.\PHYSICALDRIVE0"));
				}
				finally { Environment.SetEnvironmentVariable("WMI_DATA_FILE", null); }
			}
		}
	}
}
