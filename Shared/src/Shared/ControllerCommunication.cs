/*
 * Connects to one controller over either a serial port or TCP and moves byte frames to and from
 * it. Discovery broadcasts a UDP request from each active IPv4 address and pings serial ports: the
 * static DoDiscovery collects every controller it finds, and the instance DoDiscovery stores the
 * first one it finds. Open then uses the stored serial port name if there is one, otherwise the
 * stored IP address. On serial, DataReceivedHandler builds each incoming frame in _msg on the
 * port's event thread and sets _msgReadyEvent, which Read waits for. On TCP, Read pulls the frame
 * from the stream itself.
 */
using Shared.ControllerMessages;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Runtime.InteropServices;

namespace Shared
{    
    public class ControllerCommunication
    {
        /// <summary>
        /// Both constructors fix these values: TCP 9760 carries frames to and from the controller,
        /// and UDP 9761 is where the instance discovery sends its broadcast.
        /// </summary>
        readonly int _tcpPort;
        readonly int _udpPort;
        /// <summary>
        /// An empty string means there is no network controller. This is set by a constructor or by
        /// the instance DoDiscovery, and Open checks it.
        /// </summary>
        string _controllerIPAddress;
        /// <summary>
        /// Until a network Open replaces it, the client made by the constructor is unconnected, so
        /// the TCP branches of Close, ClearBuffers, Connected, Read and Write are skipped.
        /// </summary>
        TcpClient _tcpClient;
        /// <summary>
        /// Created once and reused by every Open, which reapplies all port settings each time.
        /// </summary>
        readonly SerialPort _serialPort;
        /// <summary>
        /// An empty string means there is no serial controller. A non-empty name makes Open pick
        /// serial over TCP.
        /// </summary>
        string _controllerSerialPortName;
        readonly int _controllerSerialPortBaudRate;

        /// <summary>
        /// One ready signal per instance. A reply finishing on this instance's serial port wakes
        /// only a Read waiting on this instance.
        /// </summary>
        private readonly AutoResetEvent _msgReadyEvent = new AutoResetEvent(false);

        /// <summary>
        /// DataReceivedHandler resizes this buffer to each frame's full length, and Read copies it
        /// only after the handler has signalled a complete frame.
        /// </summary>
        byte[] _msg = new byte[6];  // Last message received on the serial port

        /// <summary>
        /// Both the IP address and the serial name start empty, so Open returns false until the
        /// instance DoDiscovery fills one of them in.
        /// </summary>
        public ControllerCommunication()
        {
            _controllerIPAddress = "";
            _tcpPort = 9760;
            _udpPort = 9761;
            _controllerSerialPortName = "";
            _controllerSerialPortBaudRate = 115200;
            _serialPort = new SerialPort();
            _tcpClient = new TcpClient();
        }

        /// <summary>
        /// Either argument may be empty. ControllerManager passes exactly one non-empty value per
        /// controller.
        /// </summary>
        public ControllerCommunication(string controllerIPAddress, string controllerSerialPortName)
        {
            _controllerIPAddress = controllerIPAddress;
            _tcpPort = 9760;
            _udpPort = 9761;
            _controllerSerialPortName = controllerSerialPortName;
            _controllerSerialPortBaudRate = 115200;
            _serialPort = new SerialPort();
            _tcpClient = new TcpClient();
        }

        /// <summary>
        /// Runs on the finalizer thread. It closes any open link before disposing the serial port
        /// and the TCP client.
        /// </summary>
        ~ControllerCommunication()
        {
            Close();
            _serialPort.Dispose();
            _tcpClient.Dispose();
        }

        /// <summary>
        /// With Pack = 2, the two ints and three fixed byte arrays make a 60-byte layout (4 + 4 +
        /// 16 + 16 + 20), so a reply datagram must be at least that long.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        unsafe private struct ControllerDiscoveryReply
        {
            public int responseCode;
            public int discoveryVersion;
            public fixed byte EXModel[16];
            public fixed byte EXSerialNumber[16];
            public fixed byte frmmwreVersion[20];
        };

        /// <summary>
        /// Two ints, 8 bytes in total. Both fields are put in network byte order before sending.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        unsafe private struct ControllerDiscoveryRequest
        {
            public int requestCode;
            public int discoveryVersion;
        };


        /// <summary>
        /// Marshals the request into a freshly allocated unmanaged block and copies it out as the
        /// bytes to send. The block is freed before returning.
        /// </summary>
        private byte[] ToBytes(ControllerDiscoveryRequest st)
        {
            int size = Marshal.SizeOf(st);
            byte[] arr = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(st, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        /// <summary>
        /// Reads the first 60 bytes of arr as a reply and ignores any extra bytes. An array shorter
        /// than 60 bytes makes Marshal.Copy throw.
        /// </summary>
        private ControllerDiscoveryReply FromBytes(byte[] arr)
        {
            ControllerDiscoveryReply str = new ControllerDiscoveryReply();

            int size = Marshal.SizeOf(str);
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(arr, 0, ptr, size);

            str = (ControllerDiscoveryReply)Marshal.PtrToStructure(ptr, str.GetType());
            Marshal.FreeHGlobal(ptr);
            return str;
        }


        /// <summary>
        /// Fills both lists from scratch. Each IPv4 address on each up, multicast-capable,
        /// non-loopback interface broadcasts one request and records every controller that answers
        /// before the receive timeout. Then every serial port name is pinged with fixed settings.
        /// No duplicate check is made, so a controller that answers broadcasts from two local
        /// addresses is added twice.
        /// </summary>
        public static unsafe void DoDiscovery(ref List<string> networkControllers, ref List<string> serialControllers)
        {
            networkControllers.Clear();
            serialControllers.Clear();
            ControllerDiscoveryRequest controllerDiscovery = new ControllerDiscoveryRequest();
            controllerDiscovery.requestCode = IPAddress.HostToNetworkOrder(Comm.DISCOVERY_CODE);
            controllerDiscovery.discoveryVersion = IPAddress.HostToNetworkOrder((short)Comm.DISCOVERY_VERSION);

            // ToBytes is an instance method and cannot be called from this static method, so the
            // same marshalling is done inline.
            int size = Marshal.SizeOf(controllerDiscovery);
            byte[] arr = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(controllerDiscovery, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                // Only interfaces that are up, support multicast and expose IPv4 properties are
                // probed.
                if (networkInterface.OperationalStatus == OperationalStatus.Up && networkInterface.SupportsMulticast && networkInterface.GetIPProperties().GetIPv4Properties() != null)
                {
                    // Skip the loopback interface
                    int interfaceIndex = networkInterface.GetIPProperties().GetIPv4Properties().Index;

                    if (NetworkInterface.LoopbackInterfaceIndex != interfaceIndex)
                    {
                        UnicastIPAddressInformationCollection UnicastIPInfoCol = networkInterface.GetIPProperties().UnicastAddresses;
                        foreach (UnicastIPAddressInformation unicastIP in UnicastIPInfoCol)
                        {
                            if (unicastIP.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                // Binding to this local address with port 0 makes the broadcast
                                // leave from an ephemeral port on this interface, and replies come
                                // back to that same socket.
                                UdpClient udpClient = new UdpClient(new IPEndPoint(unicastIP.Address, 0));
                                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.Broadcast, 1); // Only IPv4
                                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);                   // No router
                                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);          // Default receive time out (milliseconds)
                                try
                                {
                                    udpClient.EnableBroadcast = true;
                                    // Sends to the limited broadcast address on port 9761, the
                                    // same value _udpPort holds in instances.
                                    udpClient.Send(arr, sizeof(ControllerDiscoveryRequest), new IPEndPoint(IPAddress.Broadcast, 9761));        // max. IPAdress value is 255.255.255.255!!!

                                    // Keeps receiving until Receive throws. With the 1000 ms
                                    // receive timeout set above, that happens one second after the
                                    // last reply.
                                    for (; ; )
                                    {
                                        IPEndPoint remoteEP = new IPEndPoint(0, 0);
                                        // The reply gets its own buffer, so arr still holds the
                                        // request for the next interface.
                                        byte[] reply = udpClient.Receive(ref remoteEP);

                                        ControllerDiscoveryReply controllerDiscoveryReply = new ControllerDiscoveryReply();

                                        size = Marshal.SizeOf(controllerDiscoveryReply);
                                        ptr = Marshal.AllocHGlobal(size);
                                        // A reply shorter than the 60-byte layout makes this copy
                                        // throw, which ends listening on this address through the
                                        // catch below.
                                        Marshal.Copy(reply, 0, ptr, size);

                                        controllerDiscoveryReply = (ControllerDiscoveryReply)Marshal.PtrToStructure(ptr, controllerDiscoveryReply.GetType());
                                        Marshal.FreeHGlobal(ptr);

                                        // Applying HostToNetworkOrder to a received field swaps
                                        // its bytes the same way NetworkToHostOrder would, giving
                                        // a host-order value to compare.
                                        if (IPAddress.HostToNetworkOrder(controllerDiscoveryReply.responseCode) == Comm.DISCOVERY_CODE_RESPONSE)
                                        {
                                            networkControllers.Add(remoteEP.Address.ToString());
                                        }
                                    }
                                }

                                catch (Exception err)
                                {
                                    // A socket timeout after at least one controller has been
                                    // found is the expected end of the listen loop and is not
                                    // logged. Any other failure, including a timeout before any
                                    // controller is found, is traced. Either way the next address
                                    // is tried.
                                    if (err is SocketException && (((SocketException)err).ErrorCode == 10060 && (networkControllers.Count != 0)))
                                    {
                                        // Can be generated by receiving on udp and there is no other else response after first or some responses             
                                    }
                                    else
                                    {
                                        Trace.Log("Error discovery " + err.Message, Trace.TraceLevel.RELEASE, true);
                                    }

                                    continue;
                                }
                                
                                finally
                                {
                                    // Runs for every address, whether the listen loop ended by
                                    // timeout or by another exception.
                                    udpClient.Close();
                                }
                            }
                        }
                    }
                }
            }

            {
                // One SerialPort object is reused for every port name. It is closed in finally
                // before the next name is assigned.
                SerialPort serialPort = new SerialPort();
                string[] ports = SerialPort.GetPortNames();

                foreach (string port in ports)
                {
                    try
                    {
                        serialPort.PortName = port;
                        // These are the same fixed settings Open uses: 115200 baud, 8 data bits,
                        // no parity, one stop bit, 500 ms timeouts. A port that does not answer
                        // within 500 ms throws TimeoutException, and the error is logged.
                        serialPort.BaudRate = 115200;
                        serialPort.Parity = Parity.None;
                        serialPort.DataBits = 8;
                        serialPort.StopBits = StopBits.One;
                        serialPort.ReadTimeout = 500;
                        serialPort.WriteTimeout = 500;

                        serialPort.Open();
                        // Drops stale bytes so the read below sees only the reply to this ping.
                        serialPort.DiscardInBuffer();
                        serialPort.DiscardOutBuffer();

                        StatusMsg sendStatusMsg = new StatusMsg(StatusMsg.StatusType.CONTROLLER_PING);
                        serialPort.Write(sendStatusMsg.Buffer, 0, sendStatusMsg.Buffer.Length);
                        // The reply is read back into the ping's own buffer. ReceiveOk then checks
                        // that buffer. Reads repeat until the buffer is full.
                        ReadExact(serialPort.Read, sendStatusMsg.Buffer, 0, sendStatusMsg.Buffer.Length);

                        if (sendStatusMsg.ReceiveOk())
                        {
                            // The port is recorded only when the reply read back passes ReceiveOk.
                            serialControllers.Add(port);
                            serialPort.Close();
                            Thread.Sleep(100);
                        }
                    }
                    catch (Exception err)
                    {
                        Trace.Log("Error discovery " + err.Message, Trace.TraceLevel.RELEASE, true);
                        continue;
                    }
                    finally
                    {
                        // Every port, whether it answered or not, is closed here and followed by a
                        // one-second pause before the next port is tried.
                        serialPort.Close();
                        Thread.Sleep(1000);
                    }
                }
            }
        }

        /// <summary>
        /// Looks for a single controller and stores where it is. The first address that receives
        /// any UDP reply ends the network search. The IP address is stored only when that reply
        /// carries the expected response code. Serial ports are pinged only when no address got a
        /// reply, and the search stops at the first port that answers correctly. Returns true when
        /// either search ended with a reply.
        /// </summary>
        public unsafe bool DoDiscovery()
        {
            bool status = false;
            ControllerDiscoveryRequest controllerDiscovery = new ControllerDiscoveryRequest();
            controllerDiscovery.requestCode = IPAddress.HostToNetworkOrder(Comm.DISCOVERY_CODE);
            controllerDiscovery.discoveryVersion = IPAddress.HostToNetworkOrder((short)Comm.DISCOVERY_VERSION);
            
            // Convert to byte[]
            byte[] arr = ToBytes(controllerDiscovery);

            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up && networkInterface.SupportsMulticast && networkInterface.GetIPProperties().GetIPv4Properties() != null)
                {
                    // Skip the loopback interface
                    int interfaceIndex = networkInterface.GetIPProperties().GetIPv4Properties().Index;

                    if (NetworkInterface.LoopbackInterfaceIndex != interfaceIndex)
                    {
                        UnicastIPAddressInformationCollection UnicastIPInfoCol = networkInterface.GetIPProperties().UnicastAddresses;
                        foreach (UnicastIPAddressInformation unicastIP in UnicastIPInfoCol)
                        {
                            if (unicastIP.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                UdpClient udpClient = new UdpClient(new IPEndPoint(unicastIP.Address, 0));
                                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.Broadcast, 1); // Only IPv4
                                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);                   // No router
                                udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);           // Default receive time out (milliseconds)
                                try
                                {
                                    udpClient.EnableBroadcast = true;
                                    // Broadcasts to _udpPort on the limited broadcast address.
                                    udpClient.Send(arr, sizeof(ControllerDiscoveryRequest), new IPEndPoint(IPAddress.Broadcast, _udpPort));        // max. IPAdress value is 255.255.255.255!!!

                                    IPEndPoint remoteEP = new IPEndPoint(0, 0);
                                    // Only one reply is awaited per address. A timeout after 1000
                                    // ms throws, and the catch moves on to the next address.
                                    byte[] reply = udpClient.Receive(ref remoteEP);
                                    Console.WriteLine(remoteEP.ToString());
                                    ControllerDiscoveryReply controllerDiscoveryReply = FromBytes(reply);

                                    if (IPAddress.HostToNetworkOrder(controllerDiscoveryReply.responseCode) == Comm.DISCOVERY_CODE_RESPONSE)
                                    {
                                        _controllerIPAddress = remoteEP.Address.ToString();
                                    }

                                    // Breaking here leaves the address loop, and the check after
                                    // the inner loops then leaves the interface loop too.
                                    status = true;
                                    break;
                                }
                                catch (Exception err)
                                {
                                    Console.WriteLine(err.ToString());
                                    continue;
                                }
                                finally
                                {
                                    udpClient.Close();
                                    udpClient.Dispose();
                                }
                            }
                        }
                    }
                }

                if (status)
                {
                    break;
                }
            }

            // The serial search runs only when no network reply arrived.
            if (status == false)
            {
                SerialPort serialPort = new SerialPort();
                string[] ports = SerialPort.GetPortNames();

                foreach (string port in ports)
                {
                    try
                    {
                        serialPort.PortName = port;
                        // Uses the instance baud rate, which both constructors set to 115200.
                        serialPort.BaudRate = _controllerSerialPortBaudRate;
                        serialPort.Parity = Parity.None;
                        serialPort.DataBits = 8;
                        serialPort.StopBits = StopBits.One;
                        serialPort.ReadTimeout = 500;
                        serialPort.WriteTimeout = 500;

                        serialPort.Open();
                        serialPort.DiscardInBuffer();
                        serialPort.DiscardOutBuffer();

                        StatusMsg sendStatusMsg = new StatusMsg(StatusMsg.StatusType.CONTROLLER_PING);
                        serialPort.Write(sendStatusMsg.Buffer, 0, sendStatusMsg.Buffer.Length);
                        ReadExact(serialPort.Read, sendStatusMsg.Buffer, 0, sendStatusMsg.Buffer.Length);

                        if (sendStatusMsg.ReceiveOk())
                        {
                            // The first port whose reply passes ReceiveOk becomes the stored
                            // serial port name that Open later uses.
                            _controllerSerialPortName = port;
                            serialPort.Close();
                            Thread.Sleep(500);
                            status = true;
                            break;
                        }
                    }
                    catch (Exception err)
                    {
                        Trace.Log("Error discovery " + err.Message, Trace.TraceLevel.RELEASE, true);
                        continue;
                    }
                    finally
                    {
                        serialPort.Close();
                    }
                }

                // Only the probing SerialPort is disposed. Discovery never touches the instance's
                // _serialPort.
                serialPort.Dispose();
            }

            return status;
        }

        /// <summary>
        /// Serial takes priority. When a serial name is stored and the port is not yet open, the
        /// port is configured, DataReceivedHandler is attached and the port is opened. Otherwise,
        /// if an IP address is stored, a new TcpClient connects to it on the TCP port. Exceptions
        /// from opening or connecting reach the caller.
        /// </summary>
        public bool Open()
        {
            bool status = _serialPort.IsOpen;

            if (status == false && _controllerSerialPortName != "")
            {
                _serialPort.PortName = _controllerSerialPortName;
                _serialPort.BaudRate = _controllerSerialPortBaudRate;
                _serialPort.Parity = Parity.None;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.ReadTimeout = 500;
                _serialPort.WriteTimeout = 500;
                // Register the event handler 
                _serialPort.ReceivedBytesThreshold = 3;   // Set this to the smallest size of messages you want to recive  
                // Any earlier registration is removed first, so a reopened port raises one call.
                _serialPort.DataReceived -= new SerialDataReceivedEventHandler(DataReceivedHandler);
                _serialPort.DataReceived += new SerialDataReceivedEventHandler(DataReceivedHandler); 

                _serialPort.Open();
                // Drops anything that was buffered before this link was opened.
                _serialPort.DiscardInBuffer();
                _serialPort.DiscardOutBuffer();
                status = _serialPort.IsOpen;
            }
            else if (_controllerIPAddress != "")
            {
                // A new client is made each time because a closed TcpClient cannot connect again.
                _tcpClient = new TcpClient();
                _tcpClient.Connect(_controllerIPAddress, _tcpPort);
                status = true;
            }

            return status;
        }

        /// <summary>
        /// Can be called with nothing open, since each link is closed only when it reports being
        /// open or connected. Open can be called again afterwards.
        /// </summary>
        public void Close()
        {
            if (_serialPort.IsOpen)
            {
                _serialPort.Close();
            }

            if (_tcpClient.Client != null && _tcpClient.Connected)
            {
                _tcpClient.Close();
            }
        }

        /// <summary>
        /// Discards pending serial bytes in both directions. On TCP it reads and drops bytes that
        /// have already arrived, 32 at a time, until DataAvailable is false.
        /// </summary>
        public void ClearBuffers()
        {
            if (_serialPort.IsOpen)
            {
                _serialPort.DiscardInBuffer();
                _serialPort.DiscardOutBuffer();
            }

            if (_tcpClient.Client != null && _tcpClient.Connected)
            {
                byte[] buffer = new byte[32];
                while (_tcpClient.GetStream().DataAvailable)
                {
                    _ = _tcpClient.GetStream().Read(buffer, 0, 32);
                }
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread once at least 3 bytes are waiting. It reads the
        /// 3-byte header byte by byte and takes byte 2 as the payload length. It then resizes _msg
        /// and reads the payload plus two more bytes before setting _msgReadyEvent. ReadByte waits
        /// up to the 500 ms ReadTimeout per byte. A timeout or any other exception is traced, and
        /// the partial frame stays in _msg without a signal.
        /// </summary>
        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            // Eof events carry no frame data and are ignored.
            if (e.EventType == SerialData.Eof)
            {
                return;
            }

            try
            {
                int data; // 4 bytes 

                // Read fixed size
                int index = 0;
                while (index < 3)
                {
                    data = _serialPort.ReadByte();

                    if (data != -1)
                    {
                        _msg[index] = (byte)data;
                        index++;
                    }
                }

                // read variable size
                if (index == 3)
                {
                    // Example: a header whose third byte is 4 gives 3 + 4 + 2 = 9, so _msg becomes
                    // 9 bytes and six more are read. The largest possible frame is 3 + 255 + 2 =
                    // 260 bytes.
                    int total = 3 + _msg[2] + 2;
                    Array.Resize(ref _msg, total);

                    while (index < total)
                    {
                        data = _serialPort.ReadByte();

                        if (data != -1)
                        {
                            _msg[index] = (byte)data;
                            index++;
                        }
                    }

                    if (index == total)
                    {
                        // Keeps the threshold at the header size for the next frame. The
                        // AutoResetEvent then releases a single waiting Read and resets itself.
                        _serialPort.ReceivedBytesThreshold = 3;
                        _msgReadyEvent.Set();
                    }
                    
                }
            }
            catch (Exception err)
            {
                Trace.Log("Error Data received handler " + err.Message, Trace.TraceLevel.RELEASE, true);
            }
        }

        /// <summary>
        /// Reports the serial port's state when it is open. Otherwise it reports
        /// TcpClient.Connected, which reflects the last socket operation rather than a live check.
        /// </summary>
        public bool Connected()
        {
            bool status = _serialPort.IsOpen;

            if (status == false && _tcpClient.Client != null)
            {
                status = _tcpClient.Connected;
            }

            return status;
        }

        /// <summary>
        /// Fills buffer with one complete frame and returns true only if the frame passes
        /// Msg.CheckMsgChecksum. Timeout counts roughly in milliseconds, since each 1 ms wait or
        /// sleep uses one unit. The buffer is resized to the frame length, so the caller gets a new
        /// array when the size differs. Exceptions are traced and give false.
        /// </summary>
        public bool Read(ref byte[] buffer, int timeout)
        {
            bool status = false;

            try
            {
                if (_serialPort.IsOpen)
                {
                    // When the wait runs out, nothing is copied and the read fails.
                    bool ready = _msgReadyEvent.WaitOne(0);
                    // Example: a timeout of 50 with no frame signalled allows up to 50
                    // one-millisecond waits.
                    while (!ready && timeout > 0)
                    {
                        ready = _msgReadyEvent.WaitOne(1);
                        timeout--;
                    }

                    if (ready)
                    {
                        // The frame is copied out of the shared _msg, which the handler resizes
                        // for each frame.
                        byte[] msg = _msg;
                        Array.Resize(ref buffer, (int)msg.Length);
                        Array.Copy(msg, buffer, msg.Length);
                        status = Msg.CheckMsgChecksum(buffer);
                    }
                }
                else if (_tcpClient.Connected)
                {
                    // Polls once per millisecond for the first byte. Example: a timeout of 200
                    // with data arriving after 50 ms leaves 150.
                    while (timeout > 0 && _tcpClient.GetStream().DataAvailable == false)
                    {
                        Thread.Sleep(1);
                        timeout--;
                    }

                    // Whatever milliseconds remain after polling become the receive timeout for
                    // the reads below.
                    _tcpClient.ReceiveTimeout = timeout;

                    if (_tcpClient.GetStream().DataAvailable)
                    {
                        // Reads repeat until all 3 header bytes have arrived.
                        status = ReadExact(_tcpClient.GetStream().Read, buffer, 0, 3);
                    }

                    if (status)
                    {
                        // Uses the same framing as the serial handler: byte 2 is the payload
                        // length, and two more bytes follow the payload.
                        int total = 3 + buffer[2] + 2;
                        Array.Resize(ref buffer, total);

                        // The header stays where it is, and only the remaining bytes are read in
                        // after it, starting at offset 3.
                        int tail = total - 3;
                        
                        status = ReadExact(_tcpClient.GetStream().Read, buffer, 3, tail);

                        if (status)
                        {
                            status = Msg.CheckMsgChecksum(buffer);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.Log("Error readr " + err.Message, Trace.TraceLevel.RELEASE, true);
            }

            return status;
        }

        /// <summary>
        /// Calls read (a serial port's or a network stream's Read) until count bytes have arrived;
        /// false when the link closes first.
        /// </summary>
        private static bool ReadExact(Func<byte[], int, int, int> read, byte[] buffer, int offset, int count)
        {
            // Example: a count of 9 with reads returning 4 and then 5 moves offset forward by 4,
            // then 5, and returns true. A read returning 0 means the link closed.
            while (count > 0)
            {
                int n = read(buffer, offset, count);
                if (n <= 0)
                {
                    return false;
                }
                offset += n;
                count -= n;
            }
            return true;
        }

        /// <summary>
        /// Sends the whole buffer on the open link, trying serial first. On serial, timeout becomes
        /// the write timeout; the TCP branch does not use it. Returns false when no link is open or
        /// the write throws, and the error is traced.
        /// </summary>
        public bool Write(byte[] buffer, int timeout)
        {
            bool status = false;

            try
            {
                if (_serialPort.IsOpen)
                {
                    _serialPort.WriteTimeout = timeout;
                    _serialPort.Write(buffer, 0, buffer.Length);
                    status = true;
                }
                else if (_tcpClient.Connected)
                {
                    _tcpClient.GetStream().Write(buffer, 0, buffer.Length);
                    status = true;
                }
            }
            catch (Exception err)
            {
                Trace.Log("Error write " + err.Message, Trace.TraceLevel.RELEASE, true);
            }

            return status;
        }

        /// <summary>
        /// Read-only views of the connection settings, set by the constructors or by the instance
        /// DoDiscovery.
        /// </summary>
        public int TcpPort { get { return _tcpPort; } }

        public int UdpPort { get { return _udpPort; } }

        public string IpAddress { get { return _controllerIPAddress; } }

        public string SerialPortName { get { return _controllerSerialPortName; } }

        public int SerialPortBaudRate { get { return _controllerSerialPortBaudRate; } }
    }
}
