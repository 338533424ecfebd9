/*
 * Dispatch interface for the SMTP connection settings passed to mailSendSmtp: server, port,
 * username, password and an enableSsl flag.
 */
using System;
using System.Runtime.InteropServices;

namespace si.renvilio.net.utils.email
{
    [Guid("052B0966-2592-4259-87CF-AB29C811C73B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface _EmailSmtpModel
    {
        [DispId(1)]
        string server { get; set; }

        [DispId(2)]
        int port { get; set; }

        [DispId(3)]
        string username { get; set; }

        [DispId(4)]
        string password { get; set; }

        [DispId(5)]
        bool enableSsl { get; set; }
    }
}
