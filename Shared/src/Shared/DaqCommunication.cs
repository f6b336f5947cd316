/*
 * Wraps a USB HID link to the scanner device and turns each operation into message exchanges. A
 * message object is built, its Contents buffer is written, the reply is read back into the same
 * buffer, and the message's Success() decides the outcome. File reads and writes first exchange a
 * header that carries the file length, then move the data in chunks through ReceiveFileRequest or
 * SendFileRequest and report progress through EventReportObj. A shared _stopLongOperation flag is
 * cleared when each public file operation starts and set by StopLongOperation, so another caller
 * can end those loops early. USB events from the link are raised again as DaqCommunicationEvent.
 */
using System;
using System.Threading;

using Shared.DaqMessages;
using Shared.Utils;

namespace Shared
{
    public class DaqCommunication : IDisposable
    {
        private const string MANUFACTURER = "TALTARIA Technologies";
        private const string PRODUCT = "RFScanner";
        
        public delegate void DaqCommunicationEventsHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised with this object as sender whenever the USB link raises UsbEvent; the EventArgs
        /// are passed through unchanged.
        /// </summary>
        public event DaqCommunicationEventsHandler DaqCommunicationEvent;


        /// <summary>
        /// Phase codes sent as single-argument EventReportArgs around configuration transfers;
        /// progress reports use the three-argument form instead.
        /// </summary>
        public enum EventStatus
        {
            TransferStart = 0,
            TransferEnd = 1,
            EraseStart = 2,
            EraseEnd = 3,
            CommunicationError = 4,
        };

        /// <summary>
        /// Progress and phase reports for file transfers go out through this object, which the
        /// constructor creates with this instance passed in.
        /// </summary>
        public EventReport EventReportObj;

        private bool isDisposed;
        /// <summary>
        /// Releases the USB link only on the Dispose path; later calls release nothing because
        /// isDisposed is already set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
                if (disposing)
                {
                    if (_usbHidCommunication != null)
                    {
                        _usbHidCommunication.Dispose();
                    }
                }

            // Set on the finalizer path too, so a finalizer run marks the object disposed without
            // releasing anything.
            isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Read by the chunk loops and the erase wait. The public file methods clear it on entry,
        /// so a stop requested before a transfer starts is discarded.
        /// </summary>
        private bool _stopLongOperation = false;

        private readonly DaqUsbHidCommunication _usbHidCommunication;

        private void UsbEventsHandler(object sender, EventArgs e)
        {
            DaqCommunicationEvent?.Invoke(this, e);
        }

        /// <summary>
        /// The given names are used only if both are non-null; if either is null, the built-in
        /// names are used for device lookup.
        /// </summary>
        public DaqCommunication(string manufacture = null, string product = null)
        {
            EventReportObj = new EventReport(this);
            if ((manufacture != null) && (product != null))
            {
                _usbHidCommunication = new DaqUsbHidCommunication(manufacture, product);
            }
            else
            {
                _usbHidCommunication = new DaqUsbHidCommunication(MANUFACTURER, PRODUCT);
            }
            
            _usbHidCommunication.UsbEvent += UsbEventsHandler;
        }

        /// <summary>
        /// The finalizer does not touch the USB object; that object is released only by Dispose.
        /// </summary>
        ~DaqCommunication()
        {
            Dispose(false);
        }


        /// <summary>
        /// Searches for the device and returns whether one is attached afterwards; Open is this
        /// same call under another name.
        /// </summary>
        public bool DoDiscovery()
        {
            _usbHidCommunication.FindTargetDevice();
            return _usbHidCommunication.IsDeviceAttached;
        }
        
        public bool Connected() => _usbHidCommunication.IsDeviceAttached;

        public bool Open()
        {
            return DoDiscovery();
        }

        public void Close() => _usbHidCommunication.DetachDevice();
        public bool RegisterForDeviceNotifications() => _usbHidCommunication.RegisterForDeviceNotifications();

        #region Get Version

        /// <summary>
        /// Asks the variant selected by false for its version. versionInfo changes only on success;
        /// the CPLD fields are set to 0 rather than read from the reply.
        /// </summary>
        public bool Get4550Version(ref VersionInfo versionInfo)
        {
            FirmwareVersionMsg request = new FirmwareVersionMsg(false);
            bool result = _usbHidCommunication.WriteToDevice(request.Contents);
            if (result)
            {
                result = _usbHidCommunication.ReadFromDevice(ref request.Contents);
                result &= request.Success();
                if (result)
                {
                    versionInfo.VersionFrom        = request.VersionFrom;
                    versionInfo.ApplicationMajor   = request.ApplicationMajor;
                    versionInfo.ApplicationMinor   = request.ApplicationMinor;
                    versionInfo.BootloaderMajor    = request.BootloaderMajor;
                    versionInfo.BootloaderMinor    = request.BootloaderMinor;
                    versionInfo.SignatureValue     = request.SignatureValue;
                    versionInfo.ScannerType        = request.ScannerType;
                    versionInfo.CPLDMajor          = 0;
                    versionInfo.CPLDMinor          = 0;
                }
            }
            return result;
        }
        /// <summary>
        /// Same exchange with the message built with true, which also copies the CPLD version from
        /// the reply.
        /// </summary>
        public bool Get8621Version(ref VersionInfo versionInfo)
        {
            FirmwareVersionMsg request = new FirmwareVersionMsg(true);
            bool result = _usbHidCommunication.WriteToDevice(request.Contents);
            if (result)
            {
                result = _usbHidCommunication.ReadFromDevice(ref request.Contents);
                result &= request.Success();
                if (result)
                {
                    versionInfo.VersionFrom = request.VersionFrom;
                    versionInfo.ApplicationMajor = request.ApplicationMajor;
                    versionInfo.ApplicationMinor = request.ApplicationMinor;
                    versionInfo.BootloaderMajor = request.BootloaderMajor;
                    versionInfo.BootloaderMinor = request.BootloaderMinor;
                    versionInfo.SignatureValue = request.SignatureValue;
                    versionInfo.ScannerType = request.ScannerType;
                    versionInfo.CPLDMajor = request.CPLDMajor;
                    versionInfo.CPLDMinor = request.CPLDMinor;
                }
            }
            return result;
        }
       #endregion
        #region Bootloader
        /// <summary>
        /// This function send a message to switch the USB device into bootloader functions.
        /// Once a bootloader device (4550/8621) is detected, the host use UsbBootloaderTools.cs to work with the bootloader.
        /// </summary>
        /// <returns>true if bootloader message sent</returns>
        public bool GetIntoUSBBootloader4550()
        {
            SwitchToBootloaderMsg switchToBootloader = new SwitchToBootloaderMsg(false);
            var result = _usbHidCommunication.WriteToDevice(switchToBootloader.Contents);
            return result;
        }
        /// <summary>
        /// Same as the 4550 call but with the switch message built with true; only the write is
        /// checked and no reply is read.
        /// </summary>
        public bool GetIntoUSBBootloader8621()
        {
            SwitchToBootloaderMsg switchToBootloader = new SwitchToBootloaderMsg(true);
            var result = _usbHidCommunication.WriteToDevice(switchToBootloader.Contents);
            return result;
        }
        #endregion
        /// <summary>
        /// Only sets the flag; a running loop stops at its next check, after the exchange in
        /// progress completes.
        /// </summary>
        public void StopLongOperation() => _stopLongOperation = true;
        /// <summary>
        /// Pulls chunks by sending the same read request repeatedly and copying each reply's
        /// payload into fileData, which must already be sized to the expected length. Each copy is
        /// capped at the space left, so extra bytes in the last reply are dropped. Example: a
        /// 100-byte file with 60-byte replies copies 60, then min(40, 60) = 40, and stops at index
        /// 100.
        /// </summary>
        private bool ReceiveFileRequest(ref byte[] fileData)
        {
            bool result = true;
            int dataIndex = 0;

            ReadFileMsg request = new ReadFileMsg();
            while (result)
            {
                result = _usbHidCommunication.WriteToDevice(request.Contents);
                if (result)
                {
                    result = _usbHidCommunication.ReadFromDevice(ref request.Contents);
                    // A failed read, or a reply that does not report success, ends the loop with
                    // false.
                    if (result && request.Success())
                    {
                        int lengthToCopy = Math.Min((fileData.Length - dataIndex), (int)request.DataLength);
                        Array.Copy(request.Contents, request.StartOfDataLocation, fileData, dataIndex, lengthToCopy);
                        dataIndex += lengthToCopy;

                        EventReportObj.OnReportEvent(new EventReportArgs(0, fileData.Length, dataIndex));

                        if (dataIndex == fileData.Length)
                            break;

                        if (_stopLongOperation)
                            break;
                    }
                    else
                        result = false;
                }
            }
            // A stop request makes the result false even when all the data arrived.
            return (result && (!_stopLongOperation));
        }

        /// <summary>
        /// Pushes fileData in chunks of at most DataBufferSize bytes. Each chunk is one write
        /// followed by one acknowledgment read, which must report success.
        /// </summary>
        private bool SendFileRequest(byte[] fileData)
        {
            bool result = true;
            int dataIndex = 0;
            WriteFileMsg request = new WriteFileMsg();
            int fileSize= fileData.Length;
            while (result && (dataIndex< fileSize) && (!_stopLongOperation) )
            {
                // Example: with a 60-byte buffer and 130 bytes to send, the chunk lengths are 60,
                // 60, then 10.
                if ((fileSize - dataIndex) >= request.DataBufferSize)
                {
                    request.DataLength = request.DataBufferSize;
                }
                else 
                {
                    request.DataLength=(byte) (fileSize-dataIndex);
                }
                Array.Copy(fileData, dataIndex, request.Contents, request.StartOfDataLocation, request.DataLength);
                dataIndex += request.DataLength;
                // Progress is reported before the chunk is written, so it counts bytes queued, not
                // bytes acknowledged.
                EventReportObj.OnReportEvent(new EventReportArgs(0, fileSize, dataIndex));
                result = _usbHidCommunication.WriteToDevice(request.Contents);
                if (result)
                {
                    result = _usbHidCommunication.ReadFromDevice(ref request.Contents);
                    result &= request.Success();
                }
            }
            return (result && (!_stopLongOperation));
        }

        /// <summary>
        /// Reads in two phases. A header exchange returns the file length, then ReceiveFileRequest
        /// fetches the contents. The length must be strictly below FileMaxLength, or no data is
        /// requested and false is returned. response is replaced only after the header succeeds.
        /// </summary>
        public bool ReadUnitInfoFile(ref byte[] response)
        {
            _stopLongOperation = false;
            var result = false;
            ReadUnitInfoFileMsg usbRequest = new ReadUnitInfoFileMsg();

            result = _usbHidCommunication.WriteToDevice(usbRequest.Contents);
            if (result)
            {
                result = _usbHidCommunication.ReadFromDevice(ref usbRequest.Contents);
                result &= usbRequest.Success();
                result &= (usbRequest.FileLength < usbRequest.FileMaxLength);
                if (result)
                {
                    response = new byte[usbRequest.FileLength];
                    result = ReceiveFileRequest(ref response);
                }
            }

            return result;
        }
        /// <summary>
        /// Announces the length in a header exchange and, once the device acknowledges, streams the
        /// bytes with SendFileRequest.
        /// </summary>
        public bool WriteUnitInfoFile(byte[] UnitInfoFile)
        {
            var result = false;
            _stopLongOperation = false;

            WriteUnitInfoFileMsg usbRequest = new WriteUnitInfoFileMsg();
            usbRequest.FileLength = (uint)UnitInfoFile.Length;
            if (_usbHidCommunication.WriteToDevice(usbRequest.Contents))
            {
                result = _usbHidCommunication.ReadFromDevice(ref usbRequest.Contents);
                result &= usbRequest.Success();
                if (result)
                {
                    result = SendFileRequest(UnitInfoFile);
                }
            }
            return result;
        }

        /// <summary>
        /// Same two-phase read as the unit info file, using the license file messages.
        /// </summary>
        public bool ReadLicenseFile(ref byte[] response)
        {
            _stopLongOperation = false;
            var result = false;
            ReadLicenseFileMsg usbRequest = new ReadLicenseFileMsg();

            result = _usbHidCommunication.WriteToDevice(usbRequest.Contents);
            if (result)
            {
                result = _usbHidCommunication.ReadFromDevice(ref usbRequest.Contents);
                result &= usbRequest.Success();
                result &= (usbRequest.FileLength < usbRequest.FileMaxLength);
                if (result)
                {
                    response = new byte[usbRequest.FileLength];
                    result = ReceiveFileRequest(ref response);
                }
            }

            return result;
        }
        /// <summary>
        /// Same header-then-stream write as the unit info file, using the license file messages.
        /// </summary>
        public bool WriteLicenseFile(byte[] licenseFile)
        {
            var result = false;
            _stopLongOperation = false;

            WriteLicenseFileMsg usbRequest = new WriteLicenseFileMsg();
            usbRequest.FileLength = (uint)licenseFile.Length;
            if (_usbHidCommunication.WriteToDevice(usbRequest.Contents))
            {
                result = _usbHidCommunication.ReadFromDevice(ref usbRequest.Contents);
                result &= usbRequest.Success();
                if (result)
                {
                    result = SendFileRequest(licenseFile);
                }
            }
            return result;
        }


        /// <summary>
        /// Same two-phase read, wrapped in TransferStart and then either TransferEnd or
        /// CommunicationError, so listeners see an end phase whether the read succeeds or fails.
        /// </summary>
        public bool ReadConfigurationFile(ref byte[] response)
        {
            _stopLongOperation = false;
            EventReportObj.OnReportEvent(new EventReportArgs((int)EventStatus.TransferStart));

            var result = false;

            ReadConfigurationFileMsg usbRequest = new ReadConfigurationFileMsg();

            result = _usbHidCommunication.WriteToDevice(usbRequest.Contents);
            if (result)
            {
                result = _usbHidCommunication.ReadFromDevice(ref usbRequest.Contents);
                result &= usbRequest.Success();
                result &= (usbRequest.FileLength < usbRequest.FileMaxLength);
                if (result)
                {
                    response = new byte[usbRequest.FileLength];
                    result = ReceiveFileRequest(ref response);
                }
            }

            EventReportObj.OnReportEvent(new EventReportArgs(result ? (int)EventStatus.TransferEnd : (int)EventStatus.CommunicationError));

            return result;
        }
        /// <summary>
        /// After the header write, waits a fixed 60 seconds before reading the acknowledgment. It
        /// reports progress once per second (0 to 59 of 60) between EraseStart and EraseEnd.
        /// </summary>
        public bool WriteConfigurationFile(byte[] configurationFile)
        {
            var result = false;
            _stopLongOperation = false;

            EventReportObj.OnReportEvent(new EventReportArgs((int)EventStatus.TransferStart));

            WriteConfigurationFileMsg usbRequest = new WriteConfigurationFileMsg();
            usbRequest.FileLength = (uint)configurationFile.Length;
            if (_usbHidCommunication.WriteToDevice(usbRequest.Contents))
            {
                EventReportObj.OnReportEvent(new EventReportArgs((int)EventStatus.EraseStart));
                for (int i=0; i<60; i++)
                {
                    System.Threading.Thread.Sleep(1000);
                    EventReportObj.OnReportEvent(new EventReportArgs(0, 60, i));
                    // Stopping during the wait skips the acknowledgment read and the data
                    // transfer, so the method reports CommunicationError and returns false.
                    if (_stopLongOperation)
                    {
                        result = false;
                        break;
                    }
                }
                EventReportObj.OnReportEvent(new EventReportArgs((int)EventStatus.EraseEnd));
                
                if (!_stopLongOperation)
                {
                    result = _usbHidCommunication.ReadFromDevice(ref usbRequest.Contents);
                    result &= usbRequest.Success();
                    if (result)
                    {
                        result = SendFileRequest(configurationFile);
                    }
                }
            }
            EventReportObj.OnReportEvent(new EventReportArgs(result ? (int)EventStatus.TransferEnd : (int)EventStatus.CommunicationError));

            return result;
        }


        #region 8621
        /// <summary>
        /// Only sends the temperature request. The reply is read by a separate call to
        /// ReceiveTemperature8621ValueRequest, so the two calls go in pairs, in that order.
        /// </summary>
        public bool SendReadTemperature8621ValueRequest()
        {
            Temperature8621Msg request = new Temperature8621Msg();
            bool result = _usbHidCommunication.WriteToDevice(request.Contents);
            
            return result;
        }
        /// <summary>
        /// Reads into a fresh message; on failure temperatureValue is set to 0.
        /// </summary>
        public bool ReceiveTemperature8621ValueRequest(ref int temperatureValue)
        {
            Temperature8621Msg request = new Temperature8621Msg();
            bool result = _usbHidCommunication.ReadFromDevice(ref request.Contents);
            result &= request.Success();
            if (result)
            {
                temperatureValue = request.Temperature;
                return result;
            }
            temperatureValue =0;
            return result;
        }
        /// <summary>
        /// Sends the scan settings and reads the echo into a second message, so the sent values
        /// stay available for comparison. Makes up to 10 attempts; an attempt counts only if the
        /// reply succeeds and its frequency equals the one sent.
        /// </summary>
        public bool SetScan(ref ScanConfiguration scanConfiguration)
        {
            ScanConfigurationMsg Scan = new ScanConfigurationMsg()
            {
                Frequency = scanConfiguration.Frequency,
                ReferenceAntenna = scanConfiguration.ReferenceAntenna
            };

            ScanConfigurationMsg ScanResponse = new ScanConfigurationMsg()
            {
                Frequency = scanConfiguration.Frequency,
                ReferenceAntenna = scanConfiguration.ReferenceAntenna
            };

            var result = false;
            for (int i=0;i<10 && !result ; i++ )
            {
                result = _usbHidCommunication.WriteToDevice(Scan.Contents);
                if (result)
                {
                    result = _usbHidCommunication.ReadFromDevice(ref ScanResponse.Contents);
                    result &= ScanResponse.Success();
                    if (result)
                    {
                        // Copied on every successful reply, even when the frequency differs, so
                        // after a mismatch the caller holds what the device reported.
                        scanConfiguration.Frequency = ScanResponse.Frequency;
                        scanConfiguration.ReferenceAntenna = ScanResponse.ReferenceAntenna;
                        result = (Scan.Frequency == ScanResponse.Frequency);
                    }
                    else
                    {
                        // A failed attempt zeroes the frequency, so if the last attempt failed,
                        // the caller gets frequency 0 along with false.
                        scanConfiguration.Frequency = 0;
                    }
                    
                }
                else
                {
                    scanConfiguration.Frequency = 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Starts a scan with one write, then reads result packets until scanResults is full or an
        /// exchange fails. Each packet holds MeasurementIndex measurements, and each is unpacked
        /// into five values in fixed order: amplitude, RMS, phase out 90, phase out 0, reference
        /// amplitude. Example: two packets of 3 measurements fill 30 entries.
        /// </summary>
        public bool GetScanResult(ref ushort[] scanResults)
        {
            ScanStartMsg request = new ScanStartMsg();

            int scanIndex = 0;
            var result = _usbHidCommunication.WriteToDevice(request.Contents);
            if (result)
            {

                ScanResult scanResult = new ScanResult();
                int i = 0;
                while (((i < scanResults.Length) &(result)) )
                {
                    result = _usbHidCommunication.ReadFromDevice(ref scanResult.Contents);
                    result &= scanResult.Success();
                    if (result)
                    {
                        for (int k = 0; k < scanResult.MeasurementIndex; k++)
                        {
                            scanResults[i++] = scanResult.AmplitudeMeasurements(k);
                            scanResults[i++] = scanResult.RMSMeasurements(k);
                            scanResults[i++] = scanResult.PhaseOut90(k);
                            scanResults[i++] = scanResult.PhaseOut0(k);
                            scanResults[i++] = scanResult.ReferenceAmplitudeMeasurements(k);
                        }
                        scanIndex++;
                    }

                }

            }
            return result;
        }
        /// <summary>
        /// Only writes the request for one row and column; ReceiveProbeMeasurementsRequest reads
        /// the answer.
        /// </summary>
        public bool SendGetProbeMeasurementsRequest(byte measurementRow, byte measurementColumn)
        {
            GetProbeMeasurementsMsg request = new GetProbeMeasurementsMsg()
            {
                MeasurementRow = measurementRow,
                MeasurementColumn = measurementColumn
            };

            var result = _usbHidCommunication.WriteToDevice(request.Contents);

            return result;
        }
        /// <summary>
        /// Reads the reply into a fresh message; on failure all five outputs are set to 0.
        /// </summary>
        public bool ReceiveProbeMeasurementsRequest(ref ushort amplitudeMeasurement, ref ushort rMSMeasurement, ref ushort phaseOut90, ref ushort phaseOut0, ref ushort referenceAmplitudeMeasurement)
        {
            GetProbeMeasurementsMsg request = new GetProbeMeasurementsMsg();

            var result = _usbHidCommunication.ReadFromDevice(ref request.Contents);
            result &= request.Success();
            if (result)
            {
                amplitudeMeasurement = request.AmplitudeMeasurement;
                rMSMeasurement = request.RMSMeasurement;
                phaseOut90 = request.PhaseOut90;
                phaseOut0 = request.PhaseOut0;
                referenceAmplitudeMeasurement = request.ReferenceAmplitudeMeasurements;
                return result;
            }
            amplitudeMeasurement = 0;
            rMSMeasurement = 0;
            phaseOut90 = 0;
            phaseOut0 = 0;
            referenceAmplitudeMeasurement = 0;
            return result;
        }

        #endregion
    }
}
