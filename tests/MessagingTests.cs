/*
 * Checks two HTTP clients: BironextWokitoki passing messages through a queue per destination, and
 * Birobox writing, reading and searching files under an API key.
 */
using System;
using CodeListConverter;
using CodeListConverter.birobox;
using CodeListConverter.bironextwokitoki;
using Xunit;

namespace Backend.Tests
{
	/// <summary>Against the stand-in server that test.sh starts at 127.0.0.1.</summary>
	public class MessagingTests
	{
		private const string Address = "http://127.0.0.1/";

		[Fact]
		public void SendsAndReceivesMessagesInOrder()
		{
			// A fresh GUID as destination starts with an empty queue, so the first Receive returns
			// null.
			string guid = Guid.NewGuid().ToString();
			BironextWokitoki wokitoki = new BironextWokitoki();
			Assert.Null(wokitoki.Receive(Address, guid));
			wokitoki.Send(Address, "posiljatelj", new BiroRTCMessageCopy { source = "blagajna", destination = guid, type = "ukaz", command = "natisni", arguments = "1" });
			wokitoki.Send(Address, "posiljatelj", new BiroRTCMessageCopy { source = "blagajna", destination = guid, type = "ukaz", command = "zapri", arguments = "" });
			BiroRTCMessageCopy first = wokitoki.Receive(Address, guid);
			Assert.Equal("natisni", first.command);
			Assert.Equal("blagajna", first.source);
			// Messages come out in the order sent, and the queue is empty again after both.
			Assert.Equal("zapri", wokitoki.Receive(Address, guid).command);
			Assert.Null(wokitoki.Receive(Address, guid));
		}

		[Fact]
		public void FileBoxWritesReadsAndSearches()
		{
			Birobox box = new Birobox();
			box.SetBaseAddress(Address);
			box.SetApiKey(Environment.GetEnvironmentVariable("FILEBOX_API_KEY"));
			string folder = "mapa " + Guid.NewGuid().ToString("N");
			// A backslash in the path is stored as a forward slash, as the Read below shows.
			Assert.True(box.Write(folder + "\\cenik+1.txt", "Čebula 1,20 €"));
			Assert.True(box.Write(folder + "/pod/opis.txt", "šifra"));
			Assert.Equal("Čebula 1,20 €", box.Read(folder + "/cenik+1.txt"));
			Assert.Equal(new[] { folder + "/cenik+1.txt", folder + "/pod/opis.txt" }, box.Search(folder).Split('\n'));
			// Characters that need escaping in a URL, such as &, # and %, must survive the round
			// trip, as the + above does.
			Assert.True(box.Write(folder + "/a&b #1 100%.txt", "x"));
			Assert.Contains(folder + "/a&b #1 100%.txt", box.Search(folder).Split('\n'));

			box.SetApiKey("napacen");
			// With a wrong key Write reports false, while Read throws FormatException.
			Assert.False(box.Write(folder + "/x.txt", "x"));
			Assert.Throws<FormatException>(() => box.Read(folder + "/cenik+1.txt"));
		}
	}
}
