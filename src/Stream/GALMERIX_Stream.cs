/*
 * Frames, sends and receives packets over one serial port, and routes received packets to an async
 * channel or to a terminal request/response channel. Connect opens the port and starts a thread
 * that polls for bytes, reads a header, a body and a CRC, checks the CRC and hands each package to
 * ChannelAsync.ProcessPackage, or to ChannelTerminal.SetResponse or SetRequest by direction.
 * Senders build a CPackage, whose GetPackageBuffer adds the config byte, length, command and CRC,
 * and write it under _mutex_connection, while _mutex_disconnect keeps _DestroyConnection from
 * nulling the port mid-write. IsConnected just tests _serial_port, and failure paths end in
 * _DestroyConnection, which clears it and raises EventConnectionChanged.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO.Ports;

using BrineVex.DebugConsole;

namespace BrineVex.Stream
{
    public static partial class GALMERIX_Stream
    {
        /// <summary>
        /// Outcome returned by a Listen handler. A NacLow other than NO_ERROR makes Listen send a
        /// NACLOW reply with that byte. Otherwise a nonzero NacHigh sends NACHIGH, and when both
        /// are zero nothing further is sent.
        /// </summary>
        public struct SPackageResult
        {
            public ENacLow NacLow
            { get; set; }
            public byte    NacHigh
            { get; set; }

            public SPackageResult(ENacLow nac_low, byte nac_high)
                : this()
            {
                NacLow  = nac_low;
                NacHigh = nac_high;
            }

            public override string ToString()
            {
                return string.Format("{0}.{1}", NacLow, NacHigh);
            }
        }

        /// <summary>
        /// Packs a package's ID into bits 0-4 of the frame's first byte, its channel into bits 5-6
        /// and its direction into bit 7.
        /// </summary>
        public struct SPackageConfig
        {
            public byte    Cfg
            { get; set; }
            public EID     ID
            {
                get
                {
                    return (EID)(Cfg & 31);
                }
                set
                {
                    // 224 keeps bits 5-7, so changing the ID leaves the channel and direction
                    // untouched.
                    Cfg = (byte)((Cfg & 224) | ((byte)value & 31));
                }
            }
            public EChannel Channel
            {
                get
                {
                    return (EChannel)((Cfg >> 5) & 3);
                }
                set
                {
                    // 159 clears only bits 5-6. The channel is masked to two bits before it is
                    // shifted in, so it cannot spill into the direction bit.
                    Cfg = (byte)((Cfg & 159) | (((byte)value & 3) << 5));
                }
            }
            public EDirection Direction
            {
                get
                {
                    return (EDirection)((Cfg >> 7) & 1);
                }
                set
                {
                    // 127 clears the top bit, which then receives the direction.
                    Cfg = (byte)((Cfg & 127) | (((byte)value & 1) << 7));
                }
            }

            public SPackageConfig(byte cfg)
                : this()
            {
                Cfg = cfg;
            }
            public SPackageConfig(EID id, EChannel channel, EDirection direction)
                : this()
            {
                // Example: ACKEND (0x06), TERMINAL (1) and IN (1) give 0x06 + 0x20 + 0x80 = 0xA6.
                // The masks keep the fields from overlapping, so adding them equals OR-ing them.
                Cfg = (byte)(((byte)id & 31) +
                      (((byte)channel & 3) << 5) +
                      (((byte)direction & 1) << 7));
            }

            public override string ToString()
            {
                return String.Format("{0}.{1}.{2}", ID, Channel, Direction);
            }
        }

        /// <summary>
        /// Holds a package's ID, direction, command and payload but no channel. The channel is
        /// supplied only when the wire bytes are built, so the same package can be framed for any
        /// channel.
        /// </summary>
        public class CPackage
        {
            private EID        _id;
            private EDirection _direction;
            private ECommand   _command;
            private byte[]     _data;

            public EID ID
            {
                get { return _id; }
            }
            public EDirection Direction
            {
                get { return _direction; }
            }
            public ECommand Command
            {
                get { return _command; }
            }
            public byte[] Data
            {
                get { return _data; }
            }


            /// <summary>
            /// Concatenates the payload arrays in order, so passing {1,2} and {3} gives {1,2,3}.
            /// With no arrays at all, Data is an empty array rather than null.
            /// </summary>
            public CPackage(EID id, EDirection direction, ECommand command, params byte[][] datas)
            {
                _id        = id;
                _direction = direction;
                _command   = command;

                int data_length = 0;
                foreach (var data in datas)
                    data_length += data.Length;

                _data = new byte[data_length];
                int i = 0;
                foreach (var data in datas)
                {
                    data.CopyTo(_data, i);
                    i += data.Length;
                }
            }

            /// <summary>
            /// Builds the frame [config][length:2][command:2][data][crc:2], with multi-byte fields
            /// in BitConverter byte order. The length counts the command plus the data, but not the
            /// config byte, the length field itself or the CRC. For example, a 4-byte ping payload
            /// gives a length of 6 and an 11-byte frame.
            /// </summary>
            public byte[] GetPackageBuffer(EChannel channel)
            {
                byte[] buffer_header = new byte[5];
                buffer_header[0] = new SPackageConfig(_id, channel, _direction).Cfg;
                // The field is 16 bits wide, so the data plus the 2-byte command must fit in
                // 65535.
                BitConverter.GetBytes((ushort)(_data.Length + 2)).CopyTo(buffer_header, 1);
                BitConverter.GetBytes((ushort)_command).CopyTo(buffer_header, 3);

                // The CRC covers all five header bytes and the data. On receipt, these are exactly
                // the 3-byte header plus the length-sized body, so both sides checksum the same
                // bytes.
                ushort crc = _CalculateCrc(buffer_header, _data);

                byte[] buffer = new byte[buffer_header.Length + _data.Length + 2];
                buffer_header.CopyTo(buffer, 0);
                _data.CopyTo(buffer, buffer_header.Length);
                BitConverter.GetBytes(crc).CopyTo(buffer, buffer.Length - 2);
                return buffer;
            }
        }


        /// <summary>
        /// Base of the logical channels. It only records which EChannel value goes into the config
        /// byte of frames sent on it.
        /// </summary>
        public abstract class CChannel
        {
            #region Properties
            public EChannel Channel
            {
                get; private set;
            }
            #endregion

            #region Construct & Destruct
            internal CChannel(EChannel channel)
            {
                Channel = channel;
            }
            #endregion
        }

        public class CChannelAsync : CChannel
        {
            /// <summary>
            /// One handler per command. ProcessPackage calls it on the communication thread.
            /// </summary>
            private Dictionary<ECommand, Action<EID, byte[]>> _dict_handlers
                = new Dictionary<ECommand, Action<EID, byte[]>>();

            #region Construct & Destruct
            internal CChannelAsync()
                : base(EChannel.ASYNC)
            { }
            #endregion

            #region Processing
            /// <summary>
            /// Runs on the communication thread, so a handler that blocks delays the reading of
            /// every later frame. A command with no registered handler is dropped without any
            /// reply.
            /// </summary>
            internal void ProcessPackage(CPackage package_request)
            {
                Action<EID, byte[]> handler;
                _dict_handlers.TryGetValue(package_request.Command, out handler);
                if (handler != null)
                    handler(package_request.ID, package_request.Data);
            }
            #endregion

            #region Register & Send & Receive
            /// <summary>
            /// Replaces any handler already registered for the command.
            /// </summary>
            public void RegisterHandler(ECommand command, Action<EID, byte[]> handler)
            {
                _dict_handlers[command] = handler;
            }
            public void SendPackage(CPackage package, string task_name)
            {
                // Sending holds the connection lock so frames from several threads never
                // interleave on the wire, and the disconnect lock so the receive thread cannot
                // close the port between the check and the write.
                lock (_mutex_connection)
                lock (_mutex_disconnect)
                {
                    if (!IsConnected)
                        throw new CConnectionNotEstablishedException(task_name);
                    // A write IOException is logged and tears the connection down. Unlike in
                    // Request, it is not rethrown, so the caller returns normally.
                    try
                    {
                        _SerialWrite(package.GetPackageBuffer(Channel));
                    }
                    catch (IOException)
                    {
                        GALMERIX_DebugConsole.DBG(TaskNameErr, "IO exception occurs while ChannelAsync.SendPackage() Communication thread terminated");
                        _DestroyConnection();
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Request/response channel. Request sends one package and blocks for the reply that the
        /// receive thread passes to SetResponse. Listen serves incoming requests that arrive
        /// through SetRequest, answering them through the registered handlers.
        /// </summary>
        public class CChannelReqular : CChannel
        {
            /// <summary>
            /// A handler receives the request ID, its payload and a callback that writes ACKCONT
            /// (false) or ACKEND (true) frames with the given arrays. Its SPackageResult decides
            /// whether a NAC reply follows.
            /// </summary>
            private Dictionary<ECommand, Func<EID, byte[], Action<bool, byte[][]>, SPackageResult>> _dict_handlers
                = new Dictionary<ECommand, Func<EID, byte[], Action<bool, byte[][]>, SPackageResult>>();
            /// <summary>
            /// Signalled by SetResponse, awaited by Request.
            /// </summary>
            private AutoResetEvent _event_package_response
                = new AutoResetEvent(false);
            /// <summary>
            /// Signalled by SetRequest, awaited by Listen.
            /// </summary>
            private AutoResetEvent _event_package_request
                = new AutoResetEvent(false);

            /// <summary>
            /// True from when Request arms the wait until SetResponse takes a package. Both flags
            /// are read and written only under their matching package mutex.
            /// </summary>
            private bool           _is_waiting_response;
            private bool           _is_listening_request;
            private CPackage       _package_response;
            private CPackage       _package_request;

            private object         _package_response_mutex
                = new object();
            private object         _package_request_mutex
                = new object();
            /// <summary>
            /// Serialises Request, so at most one request per channel is outstanding. Replies are
            /// matched by nothing but arrival order.
            /// </summary>
            private object         _channel_request_mutex
                = new object();
            /// <summary>
            /// Lets only one Listen loop run at a time.
            /// </summary>
            private object         _channel_listen_mutex
                = new object();

            #region Construct & Destruct
            internal CChannelReqular(EChannel channel)
                : base(channel)
            { }
            #endregion

            #region Processing
            /// <summary>
            /// Called by the receive thread for terminal OUT packages. A package that arrives while
            /// no Request is waiting is dropped. Clearing the flag here means only the first
            /// package after a send is kept.
            /// </summary>
            internal void SetResponse(CPackage package)
            {
                lock (_package_response_mutex)
                {
                    if (_is_waiting_response)
                    {
                        _package_response    = package;
                        _is_waiting_response = false;
                        _event_package_response.Set();
                    }
                }
            }
            /// <summary>
            /// Called by the receive thread for terminal IN packages. These are dropped until
            /// Listen has set the listening flag.
            /// </summary>
            internal void SetRequest(CPackage package)
            {
                lock (_package_request_mutex)
                {
                    if (_is_listening_request)
                    {
                        _package_request = package;
                        _event_package_request.Set();
                    }
                }
            }
            #endregion

            #region Register & Request & Listen
            public void RegisterHandler(ECommand command, Func<EID, byte[], Action<bool, byte[][]>, SPackageResult> handler)
            {
                _dict_handlers[command] = handler;
            }
            /// <summary>
            /// Sends the package and waits up to __package_timeout (5000 ms) for a reply, returning
            /// it only when its ID is ACKEND or ACKCONT. No reply throws CResponseTimeoutException.
            /// NACLOW throws with its first data byte as the reason. NACHIGH throws with whatever
            /// func_nac1_parser makes of the data, or null without a parser. Any other ID throws
            /// CInvalidIDOfResponseException.
            /// </summary>
            public CPackage Request(CPackage package, string task_name, Func<byte[], object> func_nac1_parser)
            {
                lock (_channel_request_mutex)
                {
                    // The wait is armed before writing, because SetResponse would drop a reply
                    // that the receive thread delivers before the flag is set.
                    lock (_package_response_mutex)
                    {
                        _package_response    = null;
                        _is_waiting_response = true;
                        _event_package_response.Reset();
                    }
                    lock (_mutex_connection)
                    lock (_mutex_disconnect)
                    {
                        if (!IsConnected)
                            throw new CConnectionNotEstablishedException(task_name);
                        try
                        {
                            _SerialWrite(package.GetPackageBuffer(Channel));
                        }
                        catch (IOException)
                        {
                            GALMERIX_DebugConsole.DBG(TaskNameErr, "IO exception occurs while ChannelReqular.Request() Communication thread terminated");
                            _DestroyConnection();
                            // Rethrown, unlike in SendPackage, so the caller does not go on to
                            // wait for a reply.
                            throw;
                        }
                    }
                    // The return value is ignored, and a timeout shows up as a null response
                    // below. The wait runs outside the connection locks so the receive thread can
                    // take them to read the reply.
                    _event_package_response.WaitOne(__package_timeout);
                    CPackage package_response;
                    lock (_package_response_mutex)
                    {
                        package_response  = _package_response;
                        _package_response = null;
                    }

                    // A reply arriving after the timeout is still stored, since the wait flag
                    // stays set. The next Request clears it before sending.
                    if (package_response == null)
                        throw new CResponseTimeoutException(task_name, package);

                    if (package_response.ID == EID.NACLOW)
                        throw new CResponseNacLowException(task_name, package_response, (ENacLow)(package_response.Data.Length > 0 ?  package_response.Data[0] : 0));
                    
                    if (package_response.ID == EID.NACHIGH)
                        throw new CResponseNacHighException(task_name, package_response, func_nac1_parser != null ? func_nac1_parser(package_response.Data) : null);

                    if (package_response.ID != EID.ACKEND && package_response.ID != EID.ACKCONT)
                        throw new CInvalidIDOfResponseException(task_name, package_response);

                    return package_response;
                }
            }
            /// <summary>
            /// Blocks the calling thread, serving requests one at a time, and leaves only by
            /// exception, such as CConnectionNotEstablishedException once the port is gone. A
            /// command without a handler is answered with NACLOW UNKNOWN_CMD.
            /// </summary>
            public void Listen(string task_name)
            {
                lock (_channel_listen_mutex)
                {
                    lock (_package_request_mutex)
                    {
                        _is_listening_request = true;
                    }
                    while (true)
                    {
                        Action<bool, byte[][]> handler_answer_data = null;
                        
                        // AutoResetEvent wakes one request per signal. If a second request is set
                        // before the first is taken, the first is replaced, and the signal it
                        // leaves wakes this loop with no request.
                        _event_package_request.WaitOne();
                        
                        CPackage _package_request_received = null;

                        lock (_package_request_mutex)
                        {
                            _package_request_received = _package_request;
                            _package_request = null;
                        }
                        if (_package_request_received == null)
                            continue;

                        lock (_mutex_connection)
                        lock (_mutex_disconnect)
                        {
                            if (!IsConnected)
                                throw new CConnectionNotEstablishedException(task_name);
                            try
                            {
                                // Default used when no handler is registered for the command.
                                SPackageResult result = new SPackageResult(ENacLow.UNKNOWN_CMD, 0);
                                
                                _dict_handlers.TryGetValue(_package_request_received.Command, out var handler);
                                // The answer callback is built at most once per request and runs
                                // while this thread holds both connection locks. Monitor locks are
                                // reentrant, so the _SerialWrite inside it can take
                                // _mutex_connection again.
                                if (handler != null)
                                    result = handler(_package_request_received.ID, _package_request_received.Data,
                                        handler_answer_data ?? (handler_answer_data =
                                         (is_last, datas) =>
                                         {
                                             _SerialWrite(
                                                 new CPackage(is_last ? EID.ACKEND : EID.ACKCONT,
                                                              EDirection.IN,
                                                              _package_request_received.Command,
                                                              datas).GetPackageBuffer(Channel));
                                         })
                                         );
                                // A nonzero NacLow takes precedence over NacHigh. When both are
                                // zero no closing frame is sent here, so any ACKEND must come from
                                // the handler's own callback calls.
                                if (result.NacLow != ENacLow.NO_ERROR)
                                    _SerialWrite(
                                       new CPackage(EID.NACLOW,
                                                    EDirection.IN, 
                                                    _package_request_received.Command, 
                                                    new byte[1] { (byte)result.NacLow }).GetPackageBuffer(Channel));
                                else
                                if (result.NacHigh != 0)
                                    _SerialWrite(
                                       new CPackage(EID.NACHIGH, 
                                                    EDirection.IN, 
                                                    _package_request_received.Command,
                                                    new byte[1] { result.NacHigh }).GetPackageBuffer(Channel));
                            }
                            catch (IOException)
                            {
                                // The connection is torn down, but the loop keeps waiting. A later
                                // request would then find IsConnected false and throw.
                                GALMERIX_DebugConsole.DBG(TaskNameErr, "IO exception occurs while ChannelReqular.Listen() Communication thread terminated");
                                _DestroyConnection();
                            }
                        }
                    }
                }
            }
            #endregion
        }

        #region Constants
        /// <summary>
        /// Debug-console tag for normal stream messages, also used as the task name of internal
        /// sends.
        /// </summary>
        public static readonly string TaskName    = "_sysStream";
        /// <summary>
        /// Debug-console tag for stream errors.
        /// </summary>
        public static readonly string TaskNameErr = "_errStream";
        #endregion

        #region Data Members
        /// <summary>
        /// In milliseconds. Used both for Request's reply wait and for the receive thread's
        /// per-frame deadline.
        /// </summary>
        private static readonly int    __package_timeout  = 5000;
        /// <summary>
        /// Null while disconnected.
        /// </summary>
        private static SerialPort      _serial_port;
        private static Thread          _thread_communication;
        /// <summary>
        /// Held for every read and write and across Connect and Disconnect, so frames from
        /// different threads never interleave on the wire.
        /// </summary>
        private static object          _mutex_connection;
        /// <summary>
        /// Taken by _DestroyConnection, and by senders between their IsConnected check and the
        /// write, so the port cannot be nulled in between.
        /// </summary>
        private static object          _mutex_disconnect;
        
        /// <summary>
        /// Reset by Ping before each send. Set by the PONG handler when the echoed session matches
        /// _ping_session.
        /// </summary>
        private static ManualResetEvent _event_ping;
        private static uint             _ping_session;

        /// <summary>
        /// Byte counters since the last Connect, reported after every read and write.
        /// </summary>
        private static ulong           _bytes_received;
        private static ulong           _bytes_transfered;
        #endregion

        #region Properties
        public static Encoding Encoding
        {
            get; private set;
        }
        public static CChannelAsync ChannelAsync
        {
            get; private set;
        }
        public static CChannelReqular ChannelTerminal
        {
            get; private set;
        }
        #endregion

        #region Events
        private static Action<bool> _event_connection_changed;
        /// <summary>
        /// Lock-free add and remove. The combined delegate is rebuilt from a snapshot and swapped
        /// in with CompareExchange, which retries if another thread changed the field in between,
        /// so concurrent subscriptions are not lost.
        /// </summary>
        public static event Action<bool> EventConnectionChanged
        {
            add    { Action<bool> ov, nv;  do { ov = _event_connection_changed; nv = ov + value; } while (ov != Interlocked.CompareExchange<Action<bool>>(ref _event_connection_changed, nv, ov)); }
            remove { Action<bool> ov, nv;  do { ov = _event_connection_changed; nv = ov - value; } while (ov != Interlocked.CompareExchange<Action<bool>>(ref _event_connection_changed, nv, ov)); }
        }
        public static bool IsConnected
        {
            get { return _serial_port != null; }
        }


        private static Action<ulong, ulong> _event_io_statistic_changed;
        public static event Action<ulong, ulong> EventIOStatisticChanged
        {
            add    { Action<ulong, ulong> ov, nv;  do { ov = _event_io_statistic_changed; nv = ov + value; } while (ov != Interlocked.CompareExchange(ref _event_io_statistic_changed, nv, ov)); }
            remove { Action<ulong, ulong> ov, nv;  do { ov = _event_io_statistic_changed; nv = ov - value; } while (ov != Interlocked.CompareExchange(ref _event_io_statistic_changed, nv, ov)); }
        }
        #endregion

        #region Construct & Destruct
        /// <summary>
        /// Creates the locks and both channels, then registers the async handlers for echo and
        /// ping. Each of these handlers ignores a payload that is not exactly 4 bytes long.
        /// </summary>
        static GALMERIX_Stream()
        {
            _mutex_connection  = new object();
            _mutex_disconnect  = new object();
            _event_ping        = new ManualResetEvent(false);

            Encoding           = Encoding.GetEncoding(1251);
            ChannelAsync       = new CChannelAsync();
            ChannelTerminal    = new CChannelReqular(EChannel.TERMINAL);

            ChannelAsync.RegisterHandler(ECommand.ASYNCDC_ECHO,
                (id, data) =>
                {
                    // An ECHO is sent straight back with the same command and bytes, marked as an
                    // IN REQ.
                    if (data.Length == 4)
                        ChannelAsync.SendPackage(new CPackage(EID.REQ, EDirection.IN, ECommand.ASYNCDC_ECHO, data), GALMERIX_Stream.TaskName);
                });

            ChannelAsync.RegisterHandler(ECommand.ASYNCDC_PING,
                (id, data) =>
                {
                    // A PING from the device is answered with a PONG carrying the same 4 bytes.
                    if (data.Length == 4)
                        ChannelAsync.SendPackage(new CPackage(EID.REQ, EDirection.OUT, ECommand.ASYNCDC_PONG, data), GALMERIX_Stream.TaskName);
                });
            ChannelAsync.RegisterHandler(ECommand.ASYNCDC_PONG,
                (id, data) =>
                {
                    // Only a PONG whose 4 bytes equal the current session releases Ping. A PONG
                    // for an earlier ping carries an older session and does not count.
                    if ((data.Length == 4) && (_ping_session == BitConverter.ToUInt32(data, 0)))
                        _event_ping.Set();
                });
        }
        #endregion

        #region Connection
        public static void ConnectFromSettings()
        {
            Connect(GALMERIX_Settings.DeviceSerialPort,
                    GALMERIX_Settings.DeviceSerialPortBaudRate,
                    Parity.None, StopBits.One);
        }
        /// <summary>
        /// Closes any existing connection and opens the port with 8 data bits. A 500 ms read
        /// timeout makes a stalled frame body end in TimeoutException, and the write timeout is
        /// unlimited. _serial_port is assigned before the thread starts because the thread reads it
        /// immediately.
        /// </summary>
        public static void Connect(string com_port, int baud_rate, Parity parity, StopBits stop_bits)
        {
            lock (_mutex_connection)
            {
                // This thread already holds _mutex_connection, and the lock is reentrant, so
                // Disconnect can take it again.
                Disconnect();
                SerialPort serial_port = new SerialPort(com_port, baud_rate, parity, 8, stop_bits);
                serial_port.ReadTimeout   = 500;
                serial_port.WriteTimeout  = -1;
                serial_port.ReadBufferSize = 32768;
                serial_port.WriteBufferSize= 32768;
                serial_port.Open();
                _serial_port = serial_port;
                _thread_communication = new Thread(_CommunicationThread);
                _thread_communication.Start();
                _ConnectionChanged(true);
                // Counters restart at zero for each new connection.
                _bytes_transfered = 
                    _bytes_received = 0;

                _IOStatisticChanged(_bytes_received, _bytes_transfered);
            }
        }
        /// <summary>
        /// Aborts and joins the receive thread, whose ThreadAbortException handler closes the port
        /// and raises the disconnected event. _DestroyConnection takes only _mutex_disconnect, so
        /// that cleanup can finish while this method holds _mutex_connection. Does nothing when no
        /// port is set.
        /// </summary>
        public static void Disconnect()
        {
            lock (_mutex_connection)
            {
                if (_serial_port != null)
                {
                    _thread_communication.Abort();
                    _thread_communication.Join();
                }
            }
        }
        #endregion

        #region Ping
        /// <summary>
        /// Sends a PING with a random 32-bit session and returns true if the matching PONG arrives
        /// within 1000 ms. Locking _event_ping keeps one call from resetting or replacing another's
        /// session. The wait runs outside _mutex_connection so the receive thread can read the
        /// PONG. Throws CConnectionNotEstablishedException when not connected.
        /// </summary>
        public static bool Ping()
        {
            lock (_event_ping)
            {
                lock (_mutex_connection)
                {
                    _event_ping.Reset();
                    _ping_session = (uint)new Random().Next(Int32.MinValue, Int32.MaxValue);
                    ChannelAsync.SendPackage(new CPackage(EID.REQ, 
                                                          EDirection.OUT,
                                                          ECommand.ASYNCDC_PING,
                                                          BitConverter.GetBytes(_ping_session)), GALMERIX_Stream.TaskName);
                }
                return _event_ping.WaitOne(1000);
            }
        }
		#endregion
		
		#region  Internal Event Raiser
		/// <summary>
		/// The field is copied to a local first, so an unsubscribe between the null check and the
		/// call cannot leave it null. The call is then handed to TaskEx.Run rather than made
		/// inline.
		/// </summary>
		private static void _ConnectionChanged(bool is_connected)
        {
            var _event_connection_changed = GALMERIX_Stream._event_connection_changed;
            if (_event_connection_changed != null)
                TaskEx.Run(() => _event_connection_changed(is_connected));
        }
        /// <summary>
        /// Same snapshot-then-TaskEx.Run pattern as _ConnectionChanged.
        /// </summary>
        private static void _IOStatisticChanged(ulong bytes_received, ulong bytes_transfered)
        {
            var _event_io_statistic_changed = GALMERIX_Stream._event_io_statistic_changed;
            if (_event_io_statistic_changed != null)
                TaskEx.Run(() => _event_io_statistic_changed(bytes_received, bytes_transfered));
        }
        #endregion

        #region Internal Utils
        /// <summary>
        /// Joins the header and data so the CRC runs over exactly the bytes that come before it in
        /// the frame.
        /// </summary>
        private static ushort _CalculateCrc(byte[] header, byte[] data)
        {
            byte[] buffer = new byte[header.Length + data.Length];
            header.CopyTo(buffer, 0);
            data.CopyTo(buffer, header.Length);
            return _CalculateCrc(buffer, 0, buffer.Length);
        }
        /// <summary>
        /// Byte-wise 16-bit CRC starting from 0. Each byte is XORed into the low byte, which is
        /// mixed with its own 4-bit left shift and folded back at shifts of 8, 3 and -4. Example:
        /// the byte 0x01 gives crc 0x0001 and mixed byte 0x11, so the result is 0x1100 ^ 0x0088 ^
        /// 0x0001 = 0x1189. An empty range returns 0.
        /// </summary>
        private static ushort _CalculateCrc(byte[] buffer, int offset, int length)
        {
            ushort crc = 0;
            while (length > 0)
            {
                crc ^= buffer[offset++];
                byte mixed_low_byte = (byte)((crc ^ (crc << 4)) & 0xFF);
                crc = (ushort)(((crc >> 8) ^ (mixed_low_byte << 8)) ^ (mixed_low_byte << 3) ^ (mixed_low_byte >> 4));
                --length;
            }
            return crc;
        }
        /// <summary>
        /// Loops until exactly count bytes are read, because SerialPort.Read may return fewer than
        /// asked. A stall longer than the 500 ms read timeout throws TimeoutException, which the
        /// receive loop catches. Writers wait on _mutex_connection while a frame body is being
        /// read.
        /// </summary>
        private static void _SerialRead(byte[] buffer, int offset, int count)
        {
            lock (_mutex_connection)
            {
                int readed_count;
                while (count > 0)
                {
                    readed_count = _serial_port.Read(buffer, offset, count);

                    count          -= readed_count;
                    offset         += readed_count;
                    _bytes_received+= (ulong)readed_count;
                }
            }
            // Reported after the lock is released.
            _IOStatisticChanged(_bytes_received, _bytes_transfered);
        }
        private static void _SerialWrite(byte[] buffer)
        {
            _SerialWrite(buffer, 0, buffer.Length);
        }
        /// <summary>
        /// With an unlimited write timeout, this blocks until the port accepts all the bytes.
        /// </summary>
        private static void _SerialWrite(byte[] buffer, int offset, int count)
        {
            lock (_mutex_connection)
            {
                _serial_port.Write(buffer, offset, count);
                _bytes_transfered += (ulong)count;
            }
            _IOStatisticChanged(_bytes_received, _bytes_transfered);
        }
        #endregion

        #region Driver
        /// <summary>
        /// Closes the port, ignoring any error from Close, and nulls it so IsConnected turns false.
        /// The disconnected event is raised on every call, including when the port was already
        /// null.
        /// </summary>
        private static void _DestroyConnection()
        {
            lock (_mutex_disconnect)
            {
                if (_serial_port != null)
                {
                    try
                    {
                        if (_serial_port.IsOpen)
                            _serial_port.Close();
                    }
                    catch (Exception) { }
                    _serial_port = null;
                }
            }
            _ConnectionChanged(false);
        }
        /// <summary>
        /// Receive loop for the whole connection. It polls every millisecond, and the first byte
        /// seen starts a 5000 ms frame deadline. Once three bytes are waiting, it reads the config
        /// byte and the length, then that many body bytes (command plus payload) and two CRC bytes.
        /// Frames with a good CRC and at least a 2-byte body are routed; anything else is logged
        /// and buffered input discarded. Any exception other than TimeoutException ends the thread
        /// and the connection.
        /// </summary>
        private static void _CommunicationThread()
        {
            GALMERIX_DebugConsole.DBG(TaskName, "Communication thread started on {0} (BaudRate:{1}, Parity:{2}, StopBits:{3})",
                                            _serial_port.PortName,
                                            _serial_port.BaudRate,
                                            _serial_port.Parity,
                                            _serial_port.StopBits);

           // Drops bytes buffered before the thread started, so they are not parsed as a header.
           _serial_port.DiscardInBuffer();
            try
            {
            while (true)
            {
                try
                {
                    DateTime? time_of_last_byte = null;
                    byte[] header_buffer = null;
                    byte[] data_buffer   = null;
                    byte[] crc_buffer    = new byte[2];
                    ushort data_length   = 0;

                    while (true)
                    {
                        if (time_of_last_byte != null)
                        {
                            // The deadline is measured from the first byte seen, since
                            // time_of_last_byte is not updated after it is first set.
                            if ((DateTime.Now - (DateTime) time_of_last_byte).TotalMilliseconds > __package_timeout)
                                throw new TimeoutException("Incoming packet receiving timeout");
                            if ((header_buffer == null) && (_serial_port.BytesToRead >= 3))
                            {
                                header_buffer = new byte[3];
                                _SerialRead(header_buffer, 0, 3);
                                // Example: a ping frame has length 6, so 6 body bytes follow, the
                                // 2-byte command and the 4-byte session.
                                data_length = BitConverter.ToUInt16(header_buffer, 1);
                                data_buffer = new byte[data_length];
                                _SerialRead(data_buffer, 0, data_length);
                                _SerialRead(crc_buffer, 0, 2);
                                break;
                            }
                        }
                        else
                        if (_serial_port.BytesToRead > 0)
                            time_of_last_byte = DateTime.Now;
                        Thread.Sleep(1);
                    }

                    SPackageConfig cfg = new SPackageConfig(header_buffer[0]);
                    ushort         crc = BitConverter.ToUInt16(crc_buffer, 0);

                    // Decoded before the CRC check so that a rejected frame can still be logged
                    // with its command.
                    ECommand command =
                        (data_buffer.Length >= 2 ?
                        (ECommand)BitConverter.ToUInt16(data_buffer, 0)
                        : ECommand.UNKNOWN);
                    if (crc == _CalculateCrc(header_buffer, data_buffer))
                    {
                        var channel   = cfg.Channel;
                        var direction = cfg.Direction;
                        
                        // A length below 2 means the body has no command field. Such a frame is
                        // logged, and the buffered input is discarded even though its CRC matched.
                        if (data_length >= 2)
                        {
                            byte[] data = new byte[data_length - 2];
                            Array.Copy(data_buffer, 2, data, 0, data_length - 2);
                            CPackage package = new CPackage(cfg.ID, direction, command, data);

                                // ASYNC frames are processed only in the IN direction. TERMINAL
                                // OUT frames go to a waiting Request and IN frames to Listen, and
                                // other channels are ignored.
                                if (channel == EChannel.ASYNC)
                                {
                                    // Async package
                                    if (direction == EDirection.IN)
                                        ChannelAsync.ProcessPackage(package);
                                }
                                else
                                if (channel == EChannel.TERMINAL)
                                {
                                    // Regular package
                                    if (direction == EDirection.OUT)
                                        ChannelTerminal.SetResponse(package);
                                    else
                                    if (direction == EDirection.IN)
                                        ChannelTerminal.SetRequest(package);
                                }
                        }

                        else
                        {
                            GALMERIX_DebugConsole.DBG(TaskNameErr, string.Format("Wrong package length: {0}->{1} - {2:X} <> {3:X}", cfg, command, crc, _CalculateCrc(header_buffer, data_buffer)));
                            _serial_port.DiscardInBuffer();
                        }
                    }
                    else
                    {
                        GALMERIX_DebugConsole.DBG(TaskNameErr, string.Format("Wrong package CRC16: {0}->{1} - {2:X} <> {3:X}", cfg, command, crc, _CalculateCrc(header_buffer, data_buffer)));
                        _serial_port.DiscardInBuffer();
                    }
                }
                catch (TimeoutException)
                {
                    GALMERIX_DebugConsole.DBG(TaskNameErr, "Packet receiving timeout");
                    // Timeouts, whether from the deadline or from SerialPort.Read, drop the
                    // partial frame and all buffered input. The loop then waits for a fresh frame.
                    _serial_port.DiscardInBuffer();
                }
            }
            }
            catch (ThreadAbortException)
            {
                // Reached when Disconnect aborts this thread.
                GALMERIX_DebugConsole.DBG(TaskName, "Communication thread terminated");
                _DestroyConnection();
            }
            catch (IOException)
            {
                GALMERIX_DebugConsole.DBG(TaskNameErr, "IO exception occurs! Communication thread terminated");
                _DestroyConnection();
            }
            catch (Exception ex)
            {
                GALMERIX_DebugConsole.DBG(TaskNameErr, string.Format("Abnormal communication thread termination: {0}", ex.Message));
                _DestroyConnection();
            }
        }
        #endregion

        /// <summary>
        /// Base of the stream's errors. The constructor logs the message under the task name, so
        /// each one is logged when it is created even if it is later caught. ToDebug logs it again.
        /// </summary>
        public class CCommunicationException : Exception
        {
            public string      TaskName
            {
                get; private set;
            }
            public CPackage    Package
            {
                get; private set;
            }
            public override string Message
            {
                get { return base.Message; }
            }

            public CCommunicationException(string task_name, CPackage package, string message)
                : base(message)
            {
                TaskName = task_name;
                Package  = package;
                GALMERIX_DebugConsole.DBG(task_name, message);
            }

            public void ToDebug()
            {
                GALMERIX_DebugConsole.DBG(TaskName, Message);
            }
        }
        public class CConnectionNotEstablishedException : CCommunicationException
        {
            public CConnectionNotEstablishedException(string task_name)
                : base(task_name, null, GALMERIX_Localization.GetCurrentLocalization("Connection not established"))
            { }
        }
        public class CResponseTimeoutException : CCommunicationException
        {
            /// <summary>
            /// The package must not be null, because its Command goes into the message.
            /// </summary>
            public CResponseTimeoutException(string task_name, CPackage package)
                : base(task_name, package, String.Format(GALMERIX_Localization.GetCurrentLocalization("Response timeout for `"), package.Command))
            { }
        }
        public class CResponseNacLowException : CCommunicationException
        {
            public ENacLow NacLow
            {
                get; private set;
            }

            /// <summary>
            /// NacLow is taken from the first data byte of the reply, or is NO_ERROR when that data
            /// is empty.
            /// </summary>
            public CResponseNacLowException(string task_name, CPackage package, ENacLow nac_low)
                : base(task_name, package, String.Format(GALMERIX_Localization.GetCurrentLocalization("Response error NACLOW ` for `"), nac_low, package.Command))
            {
                NacLow = nac_low;
            }
        }
        public class CResponseNacHighException : CCommunicationException
        {
            public object  NacHigh
            {
                get; private set;
            }
            /// <summary>
            /// NacHigh is whatever Request's parser returned, which is null when no parser was
            /// given.
            /// </summary>
            public CResponseNacHighException(string task_name, CPackage package, object nac_high)
                : base(task_name, package, String.Format(GALMERIX_Localization.GetCurrentLocalization("Response error NACHIGH ` for `"), nac_high, package.Command))
            {
                NacHigh = nac_high;
            }
        }
        public class CResponseCommandErrorException : CCommunicationException
        {
            public CResponseCommandErrorException(string task_name, CPackage package, string reason)
                : base(task_name, package, String.Format(GALMERIX_Localization.GetCurrentLocalization("Command ` fails: `"), package.Command, reason))
            { }
        }

        public class CResponseInvalidSessionIDException : CCommunicationException
        {
            public CResponseInvalidSessionIDException(string task_name, CPackage package)
                : base(task_name, package, String.Format(GALMERIX_Localization.GetCurrentLocalization("Invalid session ID of response for command `"), package.Command))
            { }
        }
        public class CResponseInvalidDataLengthException : CCommunicationException
        {
            public CResponseInvalidDataLengthException(string task_name, CPackage package)
                : base(task_name, package, String.Format(GALMERIX_Localization.GetCurrentLocalization("Invalid data length of response for command `"), package.Command))
            { }
        }
        /// <summary>
        /// Thrown by Request when the reply ID is none of ACKEND, ACKCONT, NACLOW or NACHIGH.
        /// </summary>
        public class CInvalidIDOfResponseException : CCommunicationException
        {
            public CInvalidIDOfResponseException(string task_name, CPackage package)
                : base(task_name, package, String.Format(GALMERIX_Localization.GetCurrentLocalization("Invalid ID (`) of response for command `"), package.ID, package.Command))
            { }
        }
    }
}
