/*
 * Drives the device link through connect, ping, traffic counting and disconnect, then against a
 * Python raw peer whose first output line is the address to connect to, which sends the hex lines
 * given on its input and prints what it receives. A silent peer makes Ping fail, senders racing
 * the peer's exit must end cleanly, and a frame with a corrupted last byte gets no answer while
 * the next one does.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading.Tasks;
using Xunit;

using BrineVex.Stream;
using static BrineVex.Stream.GALMERIX_Stream;

namespace BrineVex.Tests
{
	[Collection("Device")]
	public class StreamTests
	{
		private DeviceFixture _device;

		public StreamTests(DeviceFixture device)
		{
			_device = device;
		}

		[Fact]
		public void ConnectPingCountTrafficAndDisconnect()
		{
			ulong received = 0, transfered = 0;
			bool? connected = null;
			// The handlers keep only the latest values, which the waits below poll.
			Action<ulong, ulong> on_statistic = (rx, tx) => { received = rx; transfered = tx; };
			Action<bool> on_connection = is_connected => connected = is_connected;
			GALMERIX_Stream.EventIOStatisticChanged += on_statistic;
			GALMERIX_Stream.EventConnectionChanged += on_connection;
			try {
				_device.Connect();
				Assert.True(GALMERIX_Stream.IsConnected);
				// Polls because the connection event may come after Connect returns.
				Assert.True(DeviceFixture.WaitFor(() => connected == true));

				Assert.True(GALMERIX_Stream.Ping());
				Assert.True(GALMERIX_Stream.Ping());
				// Two PINGs out and two PONGs in, 11 bytes each.
				Assert.True(DeviceFixture.WaitFor(() => received == 22 && transfered == 22));

				GALMERIX_Stream.Disconnect();
				Assert.False(GALMERIX_Stream.IsConnected);
				Assert.True(DeviceFixture.WaitFor(() => connected == false));
			} finally {
				GALMERIX_Stream.EventIOStatisticChanged -= on_statistic;
				GALMERIX_Stream.EventConnectionChanged -= on_connection;
			}
		}

		[Fact]
		public void PingFailsWhenTheOtherEndStaysSilent()
		{
			using (Process peer = DeviceFixture.StartPython("tests/raw_peer.py", "")) {
				// With no input the peer never answers, so Ping must return false.
				DeviceFixture.ConnectTo(peer.StandardOutput.ReadLine());
				try {
					Assert.False(GALMERIX_Stream.Ping());
				} finally {
					GALMERIX_Stream.Disconnect();
					peer.Kill();
				}
			}
		}

		[Fact]
		public void SendsWhileTheDeviceGoesAwayEndAsNotConnected()
		{
			// Two threads send, as the remote control and the receive thread's answers do, while
			// the device's end closes. Each send ends sent, not connected, or with the port's own
			// write error (Mono reports a write to a hung-up line as a timeout), never on a port
			// that the receive thread closed or cleared in the meantime.
			var faults = new ConcurrentQueue<Exception>();
			Action send = () => {
				while (GALMERIX_Stream.IsConnected)
					try {
						ChannelAsync.SendPackage(new CPackage(EID.REQ, EDirection.OUT, ECommand.ASYNCDC_ECHO, new byte[4]), "test");
					} catch (CConnectionNotEstablishedException) {
					} catch (TimeoutException) {
					} catch (Exception exc) {
						faults.Enqueue(exc);
					}
			};
			// Ten rounds repeat the race between the senders and the closing end.
			for (int i = 0; i < 10; i++)
				using (Process peer = DeviceFixture.StartPython("tests/raw_peer.py", "")) {
					DeviceFixture.ConnectTo(peer.StandardOutput.ReadLine());
					try {
						Task[] senders = { Task.Run(send), Task.Run(send) };
						// Lets both senders get going before the peer is killed.
						Task.Delay(100).Wait();
						peer.Kill();
						// Both loops must see the link drop within 3 seconds instead of hanging.
						Assert.True(Task.WaitAll(senders, 3000));
					} finally {
						GALMERIX_Stream.Disconnect();
					}
				}
			Assert.Empty(faults);
		}

		[Fact]
		public void FrameWithWrongCrcIsDroppedAndTheLinkGoesOn()
		{
			using (Process peer = DeviceFixture.StartPython("tests/raw_peer.py", "")) {
				DeviceFixture.ConnectTo(peer.StandardOutput.ReadLine());
				try {
					byte[] bad = new CPackage(EID.REQ, EDirection.IN, ECommand.ASYNCDC_PING, new byte[] { 1, 1, 1, 1 }).GetPackageBuffer(EChannel.ASYNC);
					// Flips every bit of the last byte, which the test treats as the CRC.
					bad[bad.Length - 1] ^= 0xFF;
					peer.StandardInput.WriteLine(BitConverter.ToString(bad).Replace("-", ""));
					peer.StandardInput.Flush();
					// Gives the bad frame time to arrive and be dropped before the good one
					// follows.
					Task.Delay(300).Wait();

					// A different payload marks which ping the answer belongs to: the expected
					// pong echoes 2, 2, 2, 2, so a reply to the bad frame would not match.
					byte[] good = new CPackage(EID.REQ, EDirection.IN, ECommand.ASYNCDC_PING, new byte[] { 2, 2, 2, 2 }).GetPackageBuffer(EChannel.ASYNC);
					peer.StandardInput.WriteLine(BitConverter.ToString(good).Replace("-", ""));
					peer.StandardInput.Flush();

					Task<string> answer = peer.StandardOutput.ReadLineAsync();
					Assert.True(answer.Wait(3000));
					byte[] pong = new CPackage(EID.REQ, EDirection.OUT, ECommand.ASYNCDC_PONG, new byte[] { 2, 2, 2, 2 }).GetPackageBuffer(EChannel.ASYNC);
					Assert.Equal(BitConverter.ToString(pong).Replace("-", "").ToLower(), answer.Result);
				} finally {
					GALMERIX_Stream.Disconnect();
					peer.Kill();
				}
			}
		}
	}
}
