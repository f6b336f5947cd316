/*
 * Talks to a device bootloader over UDP or a serial port using CRC-checked command packets.
 * DoDiscovery picks the transport: it broadcasts a ping over UDP and, if that gets no valid reply,
 * tries each serial port. It records the device address or port name and the comm type that every
 * later call branches on. Each command builds a payload of a command byte plus arguments, SetCrc
 * appends a CRC32, and SendUdpRequest wraps it in SOH/EOT framing with DLE escaping and writes it
 * to the chosen transport; ReceiveResponse undoes the framing and checks the CRC. Each Send must
 * come before its matching Receive, on a transport already opened by Open or left open by a serial
 * discovery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using System.Threading;

namespace Shared
{
    public class ControllerBootloaderCommunication : BootloaderCommunication
    {
        /// <summary>
        /// NONE is the default value of the field below, so with the parameterless constructor
        /// Open, Close, Connected and sending do nothing until DoDiscovery sets a transport.
        /// </summary>
        public enum BootloaderCommType { BOOTLOADER_COMM_NONE, BOOTLOADER_COMM_SERIAL, BOOTLOADER_COMM_UDP };
        const byte BL_SOH = 0x01;
        const byte BL_EOT = 0x04;
        /// <summary>
        /// DLE is placed before any payload byte equal to SOH, EOT or DLE so that only unescaped
        /// SOH and EOT mark frame boundaries.
        /// </summary>
        const byte BL_DLE = 0x10;
        const byte BL_READ_BOOT_INFO = 0x0B;
        const byte BL_ERASE_FLASH = 0x0C;
        const byte BL_PROGRAM_FLASH = 0x0D;
        const byte BL_READ_CRC = 0x0E;
        const byte BL_JMP_TO_APP = 0x0F;
        const byte BL_PING = 0x10;
        BootloaderCommType _bootloaderCommType;
        /// <summary>
        /// Filled from the bootloader version reply as data[1] &lt;&lt; 8 | data[2] and read by
        /// BufferSize; it stays 0 until GetBootloaderVersion succeeds.
        /// </summary>
        ushort _version;
        /// <summary>
        /// Size of the array SendUdpRequest frames into, chosen by BufferSize; the escaped, framed
        /// packet has to fit in it.
        /// </summary>
        readonly int UDP_BOOTLOADER_BUFFER_SIZE = 512;
        readonly int SERIAL_BOOTLOADER_BUFFER_SIZE = 10240;
        readonly UdpClient _udpClient;
        IPEndPoint _udpEp;
        string _udpIpAddress;
        int _udpPort;
        readonly SerialPort _serialPort;
        string _controllerSerialPortName;
        int _controllerSerialPortBaudRate;


        /// <summary>
        /// Both constructors give receives on _udpClient a 5000 ms timeout, so a missing UDP reply
        /// makes ReceiveResponse catch the timeout and return false.
        /// </summary>
        public ControllerBootloaderCommunication()
        {
            _version = 0;
            _udpIpAddress = "";
            _udpPort = 9761;
            _controllerSerialPortName = "";
            _controllerSerialPortBaudRate = 115200;
            _serialPort = new SerialPort();
            _udpClient = new UdpClient();
            _udpClient.Client.ReceiveTimeout = 5000;
        }


        /// <summary>
        /// Stores the transport and its settings without opening anything; Open must be called
        /// before sending.
        /// </summary>
        public ControllerBootloaderCommunication(BootloaderCommType commType, string ipAddress, int udpPort, string serialPortName, int serialPortBaudRate)
        {
            _bootloaderCommType = commType;
            _udpIpAddress = ipAddress;
            _udpPort = udpPort;

            _udpClient = new UdpClient();
            _udpClient.Client.ReceiveTimeout = 5000;
            _controllerSerialPortName = serialPortName;
            _controllerSerialPortBaudRate = serialPortBaudRate;
            _serialPort = new SerialPort();
        }


        /// <summary>
        /// Write-only setters; the values are used the next time Open or DoDiscovery connects, and
        /// have no effect on a connection that is already open.
        /// </summary>
        public int UdpPort
        {
            set { _udpPort = value; }
        }


        public string UdpIpAddress
        {
            set { _udpIpAddress = value; }
        }


        public string SerialPortName
        {
            set { _controllerSerialPortName = value; }
        }


        public int SerialPortBaudRate
        {
            set { _controllerSerialPortBaudRate = value; }
        }


        /// <summary>
        /// Returns true at once if the current transport is already connected; otherwise tries UDP
        /// broadcast first and then every serial port, stopping at the first valid reply.
        /// </summary>
        public override bool DoDiscovery()
        {
            bool connected = Connected();
            // Same ping payload that SendPingRequest builds: command byte, four discovery code
            // bytes, version byte, then the CRC.
            byte[] sendBuffer = new byte[6 + Crc.CRC32_SIZE];
            sendBuffer[0] = BL_PING;
            sendBuffer[1] = Comm.DISCOVERY_CODE_ARRAY[0];
            sendBuffer[2] = Comm.DISCOVERY_CODE_ARRAY[1];
            sendBuffer[3] = Comm.DISCOVERY_CODE_ARRAY[2];
            sendBuffer[4] = Comm.DISCOVERY_CODE_ARRAY[3];
            sendBuffer[5] = Comm.DISCOVERY_VERSION;
            SetCrc(sendBuffer);

            // In the worst case every payload and CRC byte is escaped, doubling it, plus one SOH
            // and one EOT byte; bufferIndex ends as the real frame length.
            byte[] buffer = new byte[32]; // Just in case the buffer contains bytes that require escaping we need to allocate extra space                        
            int bufferIndex = 0;
            // Start of socket
            buffer[bufferIndex++] = BL_SOH;

            // Add discovery payload
            for (int i = 0; i < sendBuffer.Length; i++)
            {
                if (sendBuffer[i] == BL_EOT || sendBuffer[i] == BL_SOH || sendBuffer[i] == BL_DLE)
                {
                    buffer[bufferIndex++] = BL_DLE;
                }
                buffer[bufferIndex++] = sendBuffer[i];
            }
            // End of socket
            buffer[bufferIndex++] = BL_EOT;

            if (!connected)
            {
                // Receive fills this with the sender of the reply, which becomes the device
                // address for later UDP use.
                IPEndPoint receiveClientEp = new IPEndPoint(0, 0);
                UdpClient discoveryClient = new UdpClient();
                // Uses its own socket with a 1000 ms timeout, so a network with no device costs
                // about one second before the serial scan.
                discoveryClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
                try
                {
                    discoveryClient.EnableBroadcast = true;
                    discoveryClient.Send(buffer, bufferIndex, new IPEndPoint(IPAddress.Broadcast, _udpPort));
                    byte[] receiveBuffer = discoveryClient.Receive(ref receiveClientEp);
                    // Index 0 of the raw reply is the SOH byte, so the command byte is checked at
                    // index 1; the reply is compared without unescaping or CRC checking.
                    if (receiveBuffer[1] == BL_PING)
                    {
                        if (BitConverter.ToUInt32(receiveBuffer, 3) == Comm.DISCOVERY_CODE_RESPONSE)
                        {
                            _udpIpAddress = receiveClientEp.Address.ToString();
                            // Choosing UDP here makes Open connect _udpClient to the discovered
                            // address on _udpPort.
                            _bootloaderCommType = BootloaderCommType.BOOTLOADER_COMM_UDP;
                            connected = true;
                        }
                    }
                }
                catch(Exception e)
                {
                    Trace.Log("Error discovery " + e.Message, Trace.TraceLevel.RELEASE, true);
                }
                finally
                {
                    discoveryClient.Close();
                }
            }
            if(!connected)
            {
                // Each port is opened with the configured baud rate, 8 data bits, no parity, one
                // stop bit and 1000 ms timeouts, the same settings Open uses.
                foreach (string portName in SerialPort.GetPortNames())
                {
                    try
                    {
                        _serialPort.PortName = portName;
                        _serialPort.BaudRate = _controllerSerialPortBaudRate;
                        _serialPort.Parity = Parity.None;
                        _serialPort.DataBits = 8;
                        _serialPort.StopBits = StopBits.One;
                        _serialPort.ReadTimeout = 1000;
                        _serialPort.WriteTimeout = 1000;
                        _serialPort.Open();
                        _serialPort.DiscardInBuffer();
                        _serialPort.DiscardOutBuffer();
                        _serialPort.Write(buffer, 0, bufferIndex);
                        // Gives the device 100 ms to answer before a single Read of at most the
                        // request's own framed length.
                        System.Threading.Thread.Sleep(100);
                        byte[] inBuffer = new byte[bufferIndex];
                        if(_serialPort.Read(inBuffer, 0, bufferIndex) > 0)
                        {
                            if (inBuffer[1] == BL_PING)
                            {
                                if (BitConverter.ToUInt32(inBuffer, 3) == Comm.DISCOVERY_CODE_RESPONSE)
                                {
                                    // The matching port is left open and its name stored, so a
                                    // later Open finds it already open and returns true.
                                    _controllerSerialPortName = portName;
                                    _serialPort.DiscardInBuffer();
                                    _serialPort.DiscardOutBuffer();
                                    _bootloaderCommType = BootloaderCommType.BOOTLOADER_COMM_SERIAL;
                                    connected = true;
                                }
                                else
                                {
                                    _serialPort.Close();
                                }
                            }
                            else
                            {
                                // Every non-matching or failing port is closed so the shared
                                // _serialPort can be reused for the next name.
                                _serialPort.Close();
                            }
                            // The search stops at the first port that held the expected response.
                            if (connected)
                            {
                                break;
                            }
                        }
                        else
                        {
                            _serialPort.Close();
                        }
                    }
                    catch(Exception exception)
                    {
                        Trace.Log("Error discovery " + exception.Message, Trace.TraceLevel.RELEASE, true);
                        _serialPort.Close();
                    }
                }
            }
            return connected;
        }

        
        /// <summary>
        /// Returns true if the chosen transport is already connected or open, and false for NONE.
        /// For UDP it connects _udpClient to _udpIpAddress and _udpPort, so sends and receives need
        /// no endpoint. For serial it opens only when a port name has been set.
        /// </summary>
        public override bool Open()
        {
            bool success = false; ;

            if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_UDP)
            {
                success = _udpClient.Client.Connected;
                if (!success)
                {
                    _udpEp = new IPEndPoint(IPAddress.Parse(_udpIpAddress), _udpPort);
                    _udpClient.Connect(_udpEp);
                    success = true;
                }
            }
            else if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_SERIAL)
            {
                success = _serialPort.IsOpen;
                if (!success)
                {
                    if (!_serialPort.IsOpen)
                    {
                        if (_controllerSerialPortName != "")
                        {
                            _serialPort.PortName = _controllerSerialPortName;
                            _serialPort.BaudRate = _controllerSerialPortBaudRate;
                            _serialPort.Parity = Parity.None;
                            _serialPort.DataBits = 8;
                            _serialPort.StopBits = StopBits.One;
                            _serialPort.ReadTimeout = 1000;
                            _serialPort.WriteTimeout = 1000;
                            _serialPort.Open();
                            _serialPort.DiscardInBuffer();
                            _serialPort.DiscardOutBuffer();
                            success = _serialPort.IsOpen;
                        }
                    }
                }
            }
            return success;
        }


        /// <summary>
        /// Only a serial port is closed; the UDP client is left as it is.
        /// </summary>
        public override void Close()
        {
            if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_UDP)
            {
            }
            else if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_SERIAL)
            {
                if (_serialPort.IsOpen)
                {
                    _serialPort.Close();
                }
            }
        }


        /// <summary>
        /// For UDP this reports the socket's Connected flag, set by Open's Connect call.
        /// </summary>
        public override bool Connected()
        {
            bool connected = false;
            if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_UDP)
            {
                connected = _udpClient.Client.Connected;
            }
            else if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_SERIAL)
            {
                connected = _serialPort.IsOpen;
            }
            return connected;
        }


        /// <summary>
        /// A send followed by its receive; true only if the reply passes the checks in
        /// ReceivePingRequest.
        /// </summary>
        public override bool Ping()
        {
            SendPingRequest();
            return ReceivePingRequest();
        }
        

        /// <summary>
        /// Joins the chunks in order after the program flash command byte and appends the CRC.
        /// After escaping and framing the whole packet must fit in BufferSize() bytes. For example,
        /// chunks of 100 and 200 bytes give a 1 + 300 + CRC32_SIZE byte payload before escaping.
        /// </summary>
        public override void SendProgramFlashRequest(List<byte[]> data)
        {
            int dataLen = 0;
            for (int i = 0; i < data.Count(); i++)
            {
                dataLen += data[i].Length;
            }

            byte[] buffer = new byte[1 + dataLen + Crc.CRC32_SIZE];
            int index = 0;
            buffer[index++] = BL_PROGRAM_FLASH;

            for (int i = 0; i < data.Count(); i++)
            {
                Array.Copy(data[i], 0, buffer, index, data[i].Length);
                index += data[i].Length;
            }

            SetCrc(buffer);
            SendUdpRequest(buffer);
        }


        /// <summary>
        /// True only if a CRC-valid reply arrives whose first decoded byte echoes the program flash
        /// command.
        /// </summary>
        public override bool ReceiveProgramFlashRequest()
        {
            bool success = false;
            byte[] buffer = new byte[0];
            if (ReceiveResponse(ref buffer))
            {
                success = buffer[0] == BL_PROGRAM_FLASH;
            }
            return success;
        }


        /// <summary>
        /// Payload is the command byte and three 32-bit values, each stored least significant byte
        /// first: start address at 1 to 4, length at 5 to 8, expected CRC at 9 to 12.
        /// </summary>
        public override void SendReadCrcRequest(uint startAddress, uint lebngth, uint crc)
        {
            byte[] buffer = new byte[1 + 4 + 4 + 4 + Crc.CRC32_SIZE];      // startAddress, length, crc
            buffer[0] = BL_READ_CRC;

            buffer[1] = (byte)startAddress;
            buffer[2] = (byte)(startAddress >> 8);
            buffer[3] = (byte)(startAddress >> 16);
            buffer[4] = (byte)(startAddress >> 24);

            buffer[5] = (byte)lebngth;
            buffer[6] = (byte)(lebngth >> 8);
            buffer[7] = (byte)(lebngth >> 16);
            buffer[8] = (byte)(lebngth >> 24);

            buffer[9] = (byte)crc;
            buffer[10] = (byte)(crc >> 8);
            buffer[11] = (byte)(crc >> 16);
            buffer[12] = (byte)(crc >> 24);

            SetCrc(buffer);
            SendUdpRequest(buffer);
        }


        /// <summary>
        /// The decoded reply, without its trailing CRC, is handed back through data even when its
        /// command byte does not match.
        /// </summary>
        public override bool ReceiveReadCrcRequest(ref byte[] data)
        {
            bool success = false;
            if (ReceiveResponse(ref data))
            {
                success = data[0] == BL_READ_CRC;
            }
            return success;
        }


        /// <summary>
        /// Always returns true; whether the erase was accepted is learned only from
        /// ReceiveEraseFlashRequest.
        /// </summary>
        public override bool SendEraseFlashRequest()
        {
            byte[] buffer = new byte[1 + Crc.CRC32_SIZE];
            buffer[0] = BL_ERASE_FLASH;
            SetCrc(buffer);
            SendUdpRequest(buffer);
            return true;
        }


        public override bool ReceiveEraseFlashRequest()
        {
            bool success = false;
            byte[] buffer = new byte[0];
            if (ReceiveResponse(ref buffer))
            {
                success = buffer[0] == BL_ERASE_FLASH;
            }
            return success;
        }


        /// <summary>
        /// UDP, an unknown version (0) or any version up to 256 gives 512 bytes; only serial with a
        /// higher version gives 10240. For example, a version reply with data[1] = 0x01 and data[2]
        /// = 0x02 sets _version to 258, so serial then uses 10240.
        /// </summary>
        public override int BufferSize()
        {
            int bufferSize = 0; 
            if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_UDP || _version == 0 || _version <= 256)     // Version stared at 256 => 0x0100
            {
                bufferSize = UDP_BOOTLOADER_BUFFER_SIZE;
            }
            else if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_SERIAL)
            {
                bufferSize = SERIAL_BOOTLOADER_BUFFER_SIZE;
            }
            return bufferSize;
        }


        public override bool StartApplication()
        {
            SendStartApplicationRequest();
            return ReceiveStartApplicationRequest();
        }


        /// <summary>
        /// Also updates _version, which changes the frame size BufferSize returns for later
        /// requests.
        /// </summary>
        public override bool GetBootloaderVersion(ref byte[] response)
        {
            SendReadBootloaderVersionRequest();
            return ReceiveBootloaderVersionRequest(ref response);
        }


        void SendReadBootloaderVersionRequest()
        {
            byte[] buffer = new byte[1 + Crc.CRC32_SIZE];
            buffer[0] = BL_READ_BOOT_INFO;
            SetCrc(buffer);
            SendUdpRequest(buffer);
        }


        bool ReceiveBootloaderVersionRequest(ref byte[] data)
        {
            bool success = false;
            if (ReceiveResponse(ref data))
            {
                success = data[0] == BL_READ_BOOT_INFO;
                // The version is read big-endian from the two bytes after the command byte, and is
                // stored whenever the CRC is valid, even if the command byte does not match.
                _version = (ushort)(data[2] & 0xFF);
                _version |= (ushort)((data[1] << 8) & 0xFF00);
            }
            return success;
        }


        public void SendPingRequest()
        {
            byte[] buffer = new byte[6 + Crc.CRC32_SIZE];
            buffer[0] = BL_PING;
            buffer[1] = Comm.DISCOVERY_CODE_ARRAY[0];
            buffer[2] = Comm.DISCOVERY_CODE_ARRAY[1];
            buffer[3] = Comm.DISCOVERY_CODE_ARRAY[2];
            buffer[4] = Comm.DISCOVERY_CODE_ARRAY[3];
            buffer[5] = Comm.DISCOVERY_VERSION;
            SetCrc(buffer);
            SendUdpRequest(buffer);
        }


        /// <summary>
        /// Needs exactly six decoded bytes: the ping command, the reply code read as a
        /// little-endian uint from offsets 1 to 4, and the discovery version byte.
        /// </summary>
        bool ReceivePingRequest()
        {
            bool success = false;
            byte[] buffer = new byte[0];
            if (ReceiveResponse(ref buffer) && buffer.Length == 6)
            {
                success = buffer[0] == BL_PING && buffer[5] == Comm.DISCOVERY_VERSION && Comm.DISCOVERY_CODE_RESPONSE == BitConverter.ToUInt32(buffer, 1);
            }
            return success;
        }


        void SendStartApplicationRequest()
        {
            byte[] buffer = new byte[1 + Crc.CRC32_SIZE];
            buffer[0] = BL_JMP_TO_APP;
            SetCrc(buffer);
            SendUdpRequest(buffer);
        }


        bool ReceiveStartApplicationRequest()
        {
            bool success = false;
            byte[] buffer = new byte[0];
            if (ReceiveResponse(ref buffer))
            {
                success = buffer[0] == BL_JMP_TO_APP;
            }
            return success;
        }


        /// <summary>
        /// The caller must reserve the last CRC32_SIZE bytes of the buffer; the CRC covers every
        /// byte before them and is written least significant byte first into the last four bytes.
        /// </summary>
        void SetCrc(byte[] buffer)
        {
            uint crc = Crc.CalculateCrc32(ref buffer, 0, (uint)(buffer.Length - Crc.CRC32_SIZE));
            buffer[buffer.Length - 4] = (byte)crc;
            buffer[buffer.Length - 3] = (byte)(crc >> 8);
            buffer[buffer.Length - 2] = (byte)(crc >> 16);
            buffer[buffer.Length - 1] = (byte)(crc >> 24);
        }


        /// <summary>
        /// Used for both transports despite its name. It frames the payload as SOH, escaped bytes,
        /// EOT into an array of BufferSize() bytes and sends bufferIndex bytes of it.
        /// </summary>
        void SendUdpRequest(byte[] buffer)
        {
            byte[] sendBuffer = new byte[BufferSize()];
            int bufferIndex = 0;
            // Start of socket
            sendBuffer[bufferIndex++] = BL_SOH;

            for (int i = 0; i < buffer.Length; i++)
            {
                if (buffer[i] == BL_EOT || buffer[i] == BL_SOH || buffer[i] == BL_DLE)
                {
                    sendBuffer[bufferIndex++] = BL_DLE;
                }
                sendBuffer[bufferIndex++] = buffer[i];
            }

            // End of socket
            sendBuffer[bufferIndex++] = BL_EOT;

            try
            {
                if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_UDP)
                {
                    _udpClient.Send(sendBuffer, bufferIndex);
                }
                else if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_SERIAL)
                {
                    // Clearing the serial buffers first means leftover bytes from an earlier
                    // exchange are not read as the reply to this request.
                    _serialPort.DiscardInBuffer();
                    _serialPort.DiscardOutBuffer();
                    _serialPort.Write(sendBuffer, 0, bufferIndex);
                }
            }
            catch(Exception exception)
            {
                Trace.Log("Error send data  " + exception.Message, Trace.TraceLevel.RELEASE, true);
            }
        }


        /// <summary>
        /// Returns true only when an unescaped EOT closes a frame whose CRC matches, and then
        /// leaves the payload without its CRC in data. Any exception, including a receive timeout,
        /// is logged and gives an empty data and false.
        /// </summary>
        bool ReceiveResponse(ref byte[] data)
        {
            bool foundHeader = false, escapeNext = false;
            try
            {
                byte[] buffer = new byte[0];

                if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_UDP)
                {
                    buffer = _udpClient.Receive(ref _udpEp);
                }
                else if (_bootloaderCommType == BootloaderCommType.BOOTLOADER_COMM_SERIAL)
                {
                    // Waits 200 ms for the reply to arrive, then drains whatever the port holds,
                    // up to 512 bytes.
                    System.Threading.Thread.Sleep(200);

                    buffer = new byte[512];
                    int bufferIndex = 0;
                    while (_serialPort.BytesToRead > 0)
                    {
                        bufferIndex += _serialPort.Read(buffer, bufferIndex, 512 - bufferIndex);
                        Thread.Sleep(1);
                    }
                    if (bufferIndex < 5)
                    {
                        Array.Resize(ref buffer, bufferIndex);
                    }
                    else
                    {
                        Array.Resize(ref buffer, bufferIndex);
                    }
                }


                data = new byte[buffer.Length];
                int index = 0;
                // Scanning stops at the first frame with a valid CRC, so any bytes after it are
                // ignored. A frame whose CRC fails does not stop the scan, and a later unescaped
                // SOH starts a new frame from index 0.
                for (int i = 0; i < buffer.Length && !foundHeader; i++)
                {
                    switch (buffer[i])
                    {
                        case BL_SOH:
                            if (escapeNext)
                            {
                                data[index++] = buffer[i];
                                escapeNext = false;
                            }
                            else
                            {
                                index = 0;
                            }
                            break;
                        case BL_EOT:
                            if (escapeNext)
                            {
                                data[index++] = buffer[i];
                                escapeNext = false;
                            }
                            else
                            {
                                // Example: raw bytes 01 0E c0 c1 c2 c3 04 decode to 0E c0 c1 c2
                                // c3. The CRC read from c0..c3 is compared with the CRC of the
                                // single byte 0E, and on a match data is cut to just 0E.
                                if (index > Crc.CRC32_SIZE)
                                {
                                    uint crc = (uint)(data[index - Crc.CRC32_SIZE] & 0xFF);
                                    crc |= (uint)(data[index - Crc.CRC32_SIZE + 1] << 8 & 0xFF00);
                                    crc |= (uint)(data[index - Crc.CRC32_SIZE + 2] << 16 & 0xFF0000);
                                    crc |= (uint)(data[index - Crc.CRC32_SIZE + 3] << 24 & 0xFF000000);
                                    if (Crc.CalculateCrc32(ref data, 0, (uint)(index - Crc.CRC32_SIZE)) == crc)
                                    {
                                        foundHeader = true;
                                    }
                                    else
                                    {
                                        foundHeader = false;
                                    }
                                }
                            }
                            break;
                        // A DLE marks the next byte as literal; the default case below also clears
                        // the flag, so DLE before an ordinary byte just drops the DLE.
                        case BL_DLE:
                            if (escapeNext)
                            {
                                data[index++] = buffer[i];
                                escapeNext = false;
                            }
                            else
                            {
                                escapeNext = true;
                            }
                            break;
                        default:
                            data[index++] = buffer[i];
                            escapeNext = false;
                            break;
                    }

                }
                // Removes the trailing CRC. With fewer decoded bytes than the CRC size the new
                // size is negative, Array.Resize throws, and the catch below returns false with
                // empty data.
                Array.Resize(ref data, (index - Crc.CRC32_SIZE));
            }
            catch (Exception exception)
            {
                Trace.Log("Error receive data " + exception.Message, Trace.TraceLevel.RELEASE, true);
                Array.Resize(ref data, 0);
                foundHeader = false;
            }
            return foundHeader;
        }
    }
}
