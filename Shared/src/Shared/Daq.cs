/*
 * Wraps a DaqCommunication link to the scanner hardware and drives its bring-up. ComConnect opens
 * the link, ReadVersion queries both controllers' firmware and creates ScannerBoard, ReadLicesne
 * loads unit info and license, and ReadConfiguration fetches and unpacks the configuration
 * archive. Each of these steps advances _programmingStatus only when it succeeds. Later steps
 * depend on state the earlier ones leave behind: ScannerBoard sizes scans and feeds the
 * information text, and EID picks the configuration folder. A string-keyed Execute runs scan and
 * measurement commands against one shared ScanConfiguration, so set commands must come before a
 * scan run. License, unit info and configuration uploads are framed with a 4-byte length prefix
 * before sending.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Shared.DaqMessages;
using Shared.Utils;

namespace Shared
{
    public class Daq
    {
        /// <summary>
        /// Stages of bring-up in the order the Read methods reach them. Each successful step
        /// overwrites the status, so it shows the step most recently reached, and ComConnect puts
        /// it back to Bootloader whenever the link is up.
        /// </summary>
        public enum DaqProgrammingStatus { None, Bootloader, Pic1, Pic2, UnitInfo, License, Configuration }
        public EventReport EventReportObj;
        /// <summary>
        /// Created lazily by the command dispatcher and kept across calls. Frequency and antenna
        /// set by earlier commands therefore stay in effect for a later scan run.
        /// </summary>
        private ScanConfiguration _scanConfiguration;
        private readonly DaqCommunication _daqCommunication;
        public DaqProgrammingStatus _programmingStatus;
        private VersionInfo _daq4550VersionInfo;
        private VersionInfo _daq8621VersionInfo;
        private SoftwareLicense _license;
        private UnitInfo _unitInfo;
        private Scan _owner;

        public DaqProgrammingStatus ProgrammingStatus => _programmingStatus;
        /// <summary>
        /// Falls back to 0 only when no unit info object exists. GetUnitInfoFile replaces the
        /// object with the one read from the device.
        /// </summary>
        public uint EID => _unitInfo != null ? _unitInfo.EID : 0;
        public VersionInfo Version4550 => _daq4550VersionInfo;
        public VersionInfo Version8621 => _daq8621VersionInfo;
        /// <summary>
        /// Needs ScannerBoard, which stays null until ReadVersion sees a nonzero 4550 application
        /// major, so Name and ToString throw before that.
        /// </summary>
        public string Name => ScannerBoard.Name;
        public Scanner ScannerBoard { get; private set; }

        public Scan Owner
        {
            get => _owner;
            set => _owner = value;
        }

        public UnitInfo UnitInformation { get => _unitInfo; set => _unitInfo = value; }

        /// <summary>
        /// Opens the link at once, so a connected device leaves the object in Bootloader status.
        /// ScannerBoard stays null until ReadVersion runs, and device events are relayed through
        /// EventReportObj from here on.
        /// </summary>
        public Daq(DaqCommunication daqCommunication)
        {
            EventReportObj = new EventReport(this);
            _programmingStatus = DaqProgrammingStatus.None;
            _daq4550VersionInfo = new VersionInfo();
            _daq8621VersionInfo = new VersionInfo();

            _daqCommunication = daqCommunication;
            _license = new SoftwareLicense();
            _unitInfo = new UnitInfo();

            ComConnect();
            
            ScannerBoard = null;

            _daqCommunication.EventReportObj.Handler += EventsReportHandler;
        }

        public override string ToString()
        {
            return $"{Name} EID: {EID}";
        }

        /// <summary>
        /// Relays every event from the communication layer to this object's own EventReport, so
        /// listeners attach here rather than to the link.
        /// </summary>
        public void EventsReportHandler(object sender, EventReportArgs e)
        {
            EventReportObj.OnReportEvent(e);
        }

        /// <summary>
        /// Closes the link without changing ProgrammingStatus.
        /// </summary>
        public void Disconnect()
        {
            _daqCommunication.Close();
        }
        public bool Connected()
        {
            return _daqCommunication.Connected();
        }
        /// <summary>
        /// Returns true only when this call opened the link. If the link was already open the
        /// result is false, even though the status is still set to Bootloader.
        /// </summary>
        public bool ComConnect()
        {
            var result = false;

            if (!_daqCommunication.Connected())
            {
                result = _daqCommunication.Open();
            }

            if (_daqCommunication.Connected())
            {
                _programmingStatus = DaqProgrammingStatus.Bootloader;
            }

            return result;
        }

        /// <summary>
        /// Queries the 4550 controller first; a nonzero application major moves the status to Pic1
        /// and builds ScannerBoard from its ScannerType code. It reaches Pic2 and returns true only
        /// if the 8621 query also succeeds and both majors are nonzero. For example, 4550 major 2
        /// with 8621 major 0 leaves Pic1 and returns false.
        /// </summary>
        public bool ReadVersion()
        {
            var done = false;
            if (_daqCommunication.Connected())
            {
                if (GetVersionDaq4550())
                {
                    if (_daq4550VersionInfo.ApplicationMajor != 0)
                    {
                        _programmingStatus = DaqProgrammingStatus.Pic1;
                        ScannerBoard = new Scanner((Scanner.ScannerType)_daq4550VersionInfo.ScannerType);
                    }

                    if (GetVersionDaq8621() && (_daq8621VersionInfo.ApplicationMajor != 0) &&
                        (_daq4550VersionInfo.ApplicationMajor != 0))
                    {
                        _programmingStatus = DaqProgrammingStatus.Pic2;
                        done = true;
                    }
                }
            }
            return done;
        }

        /// <summary>
        /// Reads unit info before the license. The status becomes UnitInfo after the first read and
        /// License only when both succeed, so a failed license read leaves UnitInfo and returns
        /// false.
        /// </summary>
        public bool ReadLicesne()
        {
            var done = false;
            if (_daqCommunication.Connected())
            {
                if (GetUnitInfoFile())
                {
                    _programmingStatus = DaqProgrammingStatus.UnitInfo;
                    if (GetLicenseFile())
                    {
                        _programmingStatus = DaqProgrammingStatus.License;
                        done = true;
                    }
                }
            }
            return done;
        }

        /// <summary>
        /// Uses the EID-based archive path, so the result depends on unit info having been read
        /// first. Success moves the status to Configuration.
        /// </summary>
        public bool ReadConfiguration()
        {
            var done = false;
            if (_daqCommunication.Connected())
            {
                if (GetConfigurationFile())
                {
                    _programmingStatus = DaqProgrammingStatus.Configuration; done = true;
                }
            }
            return done;
        }

        /// <summary>
        /// Logs the command, then runs it only when the link is up and CmdId is nonempty. An
        /// exception from the dispatcher is logged and reported as false, and resultValue keeps
        /// whatever the dispatcher assigned before the throw.
        /// </summary>
        public bool Execute(DaqCommand daqCommand, Parameter parameter, ref object resultValue)
        {
            var success = false;

            if (parameter == null)
            {
                Trace.Log("About to execute Controller command " + daqCommand.CmdName + "," + daqCommand.CmdId, Trace.TraceLevel.DEBUG);
            }
            else
            {
                Trace.Log($"About to execute Controller command {daqCommand.CmdName},{daqCommand.CmdId} : {parameter.ParamValue}",
                    Trace.TraceLevel.DEBUG);
            }

            if (Connected() && (daqCommand.CmdId.Length > 0))
            {
                try
                {
                    if (parameter != null)
                    {
                        success = Execute(daqCommand.CmdId, parameter.ParamValue, ref resultValue);
                    }
                    else
                    {
                        success = Execute(daqCommand.CmdId, null, ref resultValue);
                    }
                }
                catch (Exception e)
                {
                    Trace.Log($"Exception {e},{e.Message}", Trace.TraceLevel.DEBUG);
                }

                Trace.Log($"Command '{daqCommand.CmdName}','{daqCommand.CmdId}' executed: {success}", Trace.TraceLevel.DEBUG);

                // resultValue is logged only when non-null; for an unknown command the dispatcher
                // sets it to null.
                if (resultValue != null)
                {
                    Trace.Log($"Command '{daqCommand.CmdName}' return value is '{resultValue}'", Trace.TraceLevel.DEBUG);
                }
            }
            else
            {
                Trace.Log("Error, invalid controller '" + daqCommand.CmdName + "', '" + daqCommand.CmdId + "'", Trace.TraceLevel.DEBUG);
            }

            return success;
        }

        /// <summary>
        /// Builds a multi-line description from ScannerBoard, the license and both version records,
        /// so it needs ReadVersion to have created ScannerBoard. Without a link it returns only the
        /// not-connected text.
        /// </summary>
        public string GetScannerInformation()
        {
            string version;
            if (Connected())
            {
                try
                {
                    var i = SoftwareLicense.FrequencyLimitsList[
                        SoftwareLicense.FrequencyLimitsIndex(_license.FrequencyLimit)];
                }
                catch
                {
                    // ignored
                }

                try
                {
                    var i = SoftwareLicense.FrequencyLimitsList[
                        SoftwareLicense.FrequencyLimitsIndex(ScannerBoard.FrequencyLimit)];
                }
                catch
                {
                    // ignored
                }

                version = "Scanner : " + ScannerBoard.Name +
                                 "\nSerial Number : " + _license.SerialNumber +
                                 "\nLicensed Scanner ID : " + _license.EID + "\n" +
                                 $"Firmware Versions : USB : {_daq4550VersionInfo.ApplicationMajor}.{_daq4550VersionInfo.ApplicationMinor}, " +
                                 $"CTL : {_daq8621VersionInfo.ApplicationMajor}.{_daq8621VersionInfo.ApplicationMinor}\n" +
                                 $"Bootloader Versions : USB : {_daq4550VersionInfo.BootloaderMajor}.{_daq4550VersionInfo.BootloaderMinor}, " +
                                 $"CTL : {_daq8621VersionInfo.BootloaderMajor}.{_daq8621VersionInfo.BootloaderMinor}\n" +
                                 $"Logic : {_daq8621VersionInfo.CPLDMajor}.{_daq8621VersionInfo.CPLDMinor}";
                // Chooses the license line. A start date plus a day count gives a dated Premium
                // range; otherwise a nonempty MaxTimes gives a scan-count Premium; otherwise the
                // license is Light. StartDate must parse as M/d/yyyy in en-US, and Days, MaxTimes
                // and UsedTimes as integers, or this throws.
                if ((_license.StartDate != "") && (_license.Days != ""))
                {
                    var sd = DateTime.ParseExact(_license.StartDate, "M/d/yyyy",
                        CultureInfo.CreateSpecificCulture("en-US"));
                    // The end date is the start plus Days, e.g. Days "30" gives a date 30 days
                    // after the start. Both dates are shown as dd/MM/yyyy.
                    var ed = sd.AddDays(int.Parse(_license.Days));

                    version += "\nLicense Type: Premium, From:" + sd.ToString("dd/MM/yyyy") + " To: " + ed.ToString("dd/MM/yyyy");
                }
                else if (_license.MaxTimes != "")
                {
                    var maxTimes = int.Parse(_license.MaxTimes);
                    var usedTimes = int.Parse(_license.UsedTimes);
                    version += $"\nLicense Type: Premium, For :{maxTimes} Scans ({usedTimes} used)";
                }
                else
                {
                    version += "\nLicense Type: Light";
                }
            }
            else
            {
                version = "Scanner not connected";
            }
            return version;
        }

        /// <summary>
        /// Appends the 4-byte checksum from SoftwareLicense after the license bytes.
        /// WriteLicenseFile then adds a 4-byte length prefix, so a 100-byte license goes out as 108
        /// bytes whose prefix holds 104.
        /// </summary>
        public bool WriteLicense()
        {
            if (Connected())
            {
                uint checkSum = 0;
                var lic = new byte[1];

                if (_license.GetLicense(ref lic, ref checkSum))
                {
                    var dump = new byte[lic.Length + 4];

                    Array.Copy(lic, 0, dump, 0, lic.Length);
                    Array.Copy(BitConverter.GetBytes(checkSum), 0, dump, lic.Length, 4);

                    return WriteLicenseFile(dump);
                }
            }
            return false;
        }
        /// <summary>
        /// Short-circuits: unit info is written only after the license write succeeds, so a false
        /// result may still mean the license was written.
        /// </summary>
        public bool WriteUnitInfoAndLicense()
        {
            return WriteLicense() && (_unitInfo != null) && WriteUnitInfoFile(_unitInfo.Info);
        }

        public SoftwareLicense License { get {return _license; } set => _license = value; }

        /// <summary>
        /// Forwards the device-notification registration to the link and returns its result.
        /// </summary>
        public bool USBRegisterForDeviceNotifications()
        {
            return _daqCommunication.RegisterForDeviceNotifications();
        }

        /// <summary>
        /// Fills _daq4550VersionInfo through ref. Returns false without querying when the link is
        /// down.
        /// </summary>
        public bool GetVersionDaq4550()
        {
            var result = Connected();
            if (result)
            {
                result = _daqCommunication.Get4550Version(ref _daq4550VersionInfo);
            }

            return result;
        }
        /// <summary>
        /// Same pattern for the 8621 controller record.
        /// </summary>
        public bool GetVersionDaq8621()
        {
            var result = Connected();
            if (result)
            {
                result = _daqCommunication.Get8621Version(ref _daq8621VersionInfo);
            }

            return result;
        }

        /// <summary>
        /// Asks the 4550 controller to enter its bootloader; returns false when disconnected.
        /// </summary>
        public bool GetIntoUSBBootloader()
        {
            var result = Connected();

            if (result)
            {
                result = _daqCommunication.GetIntoUSBBootloader4550();
            }

            return result;
        }
        /// <summary>
        /// The CTL entry goes through the 8621 bootloader request.
        /// </summary>
        public bool GetIntoCTLBootloader()
        {
            var result = Connected();
            if (result)
            {
                result = _daqCommunication.GetIntoUSBBootloader8621();
            }

            return result;            
        }

        /// <summary>
        /// Null-conditional, so this does nothing without a communication object. Otherwise it asks
        /// the link to stop its current long operation.
        /// </summary>
        public void StopFileTransfer()
        {
            _daqCommunication?.StopLongOperation();
        }

        /// <summary>
        /// Hands the bytes read from the device to SoftwareLicense and returns that parse result.
        /// Returns false when disconnected or when the read fails.
        /// </summary>
        public bool GetLicenseFile()
        {
            if (Connected())
            {
                var licenseFile = new byte[0];
                if (_daqCommunication.ReadLicenseFile(ref licenseFile))
                {
                    return _license.SetLicenseFromFile(licenseFile);
                }
            }
            return false;
        }
        /// <summary>
        /// An empty read keeps the existing _unitInfo. A nonempty one replaces it even when
        /// invalid, so EID follows the new data. Success needs Valid and a nonzero EID.
        /// </summary>
        public bool GetUnitInfoFile()
        {
            if (Connected())
            {
                var unitInfoFile = new byte[0];
                if (_daqCommunication.ReadUnitInfoFile(ref unitInfoFile))
                {
                    if (unitInfoFile.Length != 0)
                    {
                        _unitInfo = new UnitInfo(unitInfoFile);
                        return _unitInfo.Valid && (_unitInfo.EID != 0);
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Prefixes the payload with its length as a 4-byte int in BitConverter byte order, then
        /// sends it.
        /// </summary>
        public bool WriteLicenseFile(byte[] licenseFile)
        {
            if (Connected())
            {
                var newLicenseFile = new byte[licenseFile.Length + 4];

                Array.Copy(BitConverter.GetBytes((int)licenseFile.Length), 0, newLicenseFile, 0, 4);
                Array.Copy(licenseFile, 0, newLicenseFile, 4, licenseFile.Length);

                return _daqCommunication.WriteLicenseFile(newLicenseFile);
            }

            return false;
        }
        /// <summary>
        /// Same framing as WriteLicenseFile: a 4-byte length, then the unit info bytes.
        /// </summary>
        public bool WriteUnitInfoFile(byte[] unitInfoFile)
        {
            if (Connected())
            {
                var newUnitInfoFile = new byte[unitInfoFile.Length + 4];

                Array.Copy(BitConverter.GetBytes((int)unitInfoFile.Length), 0, newUnitInfoFile, 0, 4);
                Array.Copy(unitInfoFile, 0, newUnitInfoFile, 4, unitInfoFile.Length);

                return _daqCommunication.WriteUnitInfoFile(newUnitInfoFile);
            }
            return false;
        }

        /// <summary>
        /// The archive path comes from the EID-specific config folder. No download is forced, so a
        /// cached archive is reused.
        /// </summary>
        public bool GetConfigurationFile()
        {
            var configurationFileName = EMPaths.ApplicationDataConfigFolder(EID, DaqConfigurationFile.ConfigurationFileName);
            return GetConfigurationFile(configurationFileName);
        }

        /// <summary>
        /// With no archive on disk, or with update set, downloads the archive from the device
        /// (failing when disconnected) and unpacks it. Otherwise it uses the cached archive and
        /// re-extracts only when the A, B or backup XML file is missing. Any exception while
        /// unpacking yields false, and every success reloads the EID's configurations.
        /// </summary>
        public bool GetConfigurationFile(string configurationFileName, bool update=false)
        {

            var done = false;

            // All derived paths sit in the archive's own folder, so the extracted XML files land
            // next to it.
            var path = Path.GetDirectoryName(configurationFileName);
            var appDataPath = EMPaths.ApplicationDataConfigFolder();
            var configFileNameA = Path.Combine(path, DaqConfigurationFile.ConfigurationFileNameA);
            var configFileNameB = Path.Combine(path, DaqConfigurationFile.ConfigurationFileNameB);
            var configFileNameBk = Path.Combine(path, DaqConfigurationFile.ConfigurationFileNameBK);

            // The default configuration folder (EID 0), read when no scanner is connected.
            var pathName = EMPaths.ApplicationDataConfigFolder(0, "", false);

            if (!File.Exists(configurationFileName) || update)
            {
                if (_daqCommunication.Connected())
                {
                    var configurationFile = new byte[0];

                    if (_daqCommunication.ReadConfigurationFile(ref configurationFile))
                    {
                        // Write configuration file
                        File.WriteAllBytes(configurationFileName, configurationFile);

                        // Extract XML files
                        if (File.Exists(configFileNameA))
                            File.Delete(configFileNameA);
                        if (File.Exists(configFileNameB))
                            File.Delete(configFileNameB);
                        if (File.Exists(configFileNameBk))
                            File.Delete(configFileNameBk);

                        // The three XML files are deleted first because ExtractToDirectory throws
                        // when a target file already exists. The default folder is deleted and
                        // recreated before its extraction for the same reason.
                        try
                        {
                            using (var l_FSi = ZipFile.Open(configurationFileName, ZipArchiveMode.Read))
                            {
                                var currentPath = Path.GetDirectoryName(configFileNameB);
                                ZipFileExtensions.ExtractToDirectory(l_FSi, currentPath);

                                // Remove history
                                if (Directory.Exists(pathName))
                                {
                                    // The archive is extracted twice: once into the config folder
                                    // and once into the freshly recreated default folder.
                                    Directory.Delete(pathName, true);
                                }
                                Directory.CreateDirectory(pathName);
                                ZipFileExtensions.ExtractToDirectory(l_FSi, pathName);
                            }
                            // done is set before the copy loop, but a failure during copying still
                            // resets it in the catch.
                            done = true;

                            // Setup configuration files in the AppData
                            var configFiles = Directory.GetFiles(path);
                            // Copies every file in the archive's folder, including the archive
                            // itself, into the application data config folder. Any existing copy
                            // is deleted first, since File.Copy without overwrite throws on an
                            // existing target.
                            foreach (var configFile in configFiles)
                            {
                                var localName = Path.Combine(appDataPath, System.IO.Path.GetFileName(configFile));
                                File.Delete(localName);
                                File.Copy(configFile, localName);
                            }
                        }
                        catch
                        {
                            done = false;
                        }
                    }
                }
            }
            else if (File.Exists(configurationFileName) || update)
            {
                // Zip file exists  
                done = true;
                // A cached archive counts as success unless re-extraction is needed and fails.
                // This branch does not repeat the copy into the application data folder.
                if (!(File.Exists(configFileNameA)) ||!(File.Exists(configFileNameB)) || !(File.Exists(configFileNameBk)))
                {
                    // Xlm Files do not exist
                    if (File.Exists(configFileNameA))
                        File.Delete(configFileNameA);
                    if (File.Exists(configFileNameB))
                        File.Delete(configFileNameB);
                    if (File.Exists(configFileNameBk))
                        File.Delete(configFileNameBk);
                    try
                    {
                        using (var l_FSi = ZipFile.Open(configurationFileName, ZipArchiveMode.Update))
                        {
                            var currentPath = Path.GetDirectoryName(configFileNameA);
                            ZipFileExtensions.ExtractToDirectory(l_FSi, currentPath);

                            // Remove history
                            if (Directory.Exists(pathName))
                            {
                                Directory.Delete(pathName, true);
                            }
                            Directory.CreateDirectory(pathName);
                            ZipFileExtensions.ExtractToDirectory(l_FSi, pathName);
                        }
                        done = true;
                    }
                    catch
                    {
                        done = false;
                    }
                }
            }

            if (done)
            {
                // Loads configurations for the current EID, whichever archive path was passed in.
                DaqConfigurationFile.GetDaqConfigurationFile(EID).LoadConfigurations();
            }

            return done;
        }
        /// <summary>
        /// Frames the archive with a 4-byte unsigned length prefix, e.g. 2048 bytes go out as 2052.
        /// Returns false without sending when disconnected.
        /// </summary>
        public bool WriteConfigurationFile(byte[] configurationFile)
        {
            var done = Connected();

            if (done)
            {
                var newConfigurationFile = new byte[4 + configurationFile.Length];

                Array.Copy(BitConverter.GetBytes((uint) configurationFile.Length), 0, newConfigurationFile, 0, 4);
                Array.Copy(configurationFile, 0, newConfigurationFile, 4, configurationFile.Length);

                done = _daqCommunication.WriteConfigurationFile(newConfigurationFile);
            }

            return done;
        }

        /// <summary>
        /// Sends the read request and then waits for the reply, as a pair. Returns 0 when
        /// disconnected or when the reply fails, which looks the same as a real 0 reading.
        /// </summary>
        public double Daq8621Temperature()
        {
            double temperature = 0;
            if (_daqCommunication.Connected())
            {
                _daqCommunication.SendReadTemperature8621ValueRequest();
                int temperatureValue = 0;
                if (_daqCommunication.ReceiveTemperature8621ValueRequest(ref temperatureValue))
                {
                    // A raw value of 400 gives 400 × 0.0625 = 25.0.
                    temperature = temperatureValue * 0.0625;// 0.0625 = 1/16  ;
                }
            }
            return temperature;
        }

        /// <summary>
        /// Passes the configuration by ref, so the communication layer can write values back. The
        /// frequency command compares those values with what it asked for.
        /// </summary>
        public bool SetFixFrequencyScan(ref ScanConfiguration scanConfiguration)
        {
            return _daqCommunication.SetScan(ref scanConfiguration);
        }

        /// <summary>
        /// Allocates five ushort values per scanner cell (an 8×8 board gets 320), then fills them
        /// from the device. Needs ScannerBoard from ReadVersion.
        /// </summary>
        public bool RunFixFrequencyScan(ref ScanConfiguration scanConfiguration)
        {
            scanConfiguration.ScanResult = new ushort[ScannerBoard.Rows * ScannerBoard.Columns * 5];
            return _daqCommunication.GetScanResult(ref scanConfiguration.ScanResult);
        }

        /// <summary>
        /// Values follow position: the eight RF1 entries are 0–7, RF2Antenna1 to RF2Antenna8 are
        /// 8–15, and auto select is 100. SETREFERENCEANTENNA converts its int parameter straight to
        /// this type.
        /// </summary>
        public enum ReferenceAntenna
        {
            RF1Antenna385,
            RF1Antenna386,
            RF1ShortToGND1,
            RF1Antenna387,
            RF1Antenna389,
            RF1ShortToGND2,
            RF1Antenna390,
            RF150OhmToGND,
            RF2Antenna1,
            RF2Antenna2,
            RF2Antenna3,
            RF2Antenna4,
            RF2Antenna5,
            RF2Antenna6,
            RF2Antenna7,
            RF2Antenna8,
            RFAntennaAutoSelect=100
        }

        /// <summary>
        /// Sends the request for one row and column, then reads the five values into the ref
        /// arguments. The arguments are untouched when disconnected.
        /// </summary>
        public bool GetMeasurements(byte measurementRow, byte measurementColumn,
            ref ushort amplitudeMeasurement,
            ref ushort rMSMeasurement,
            ref ushort phaseOut90,
            ref ushort phaseOut0,
            ref ushort referenceAmplitudeMeasurement)
        {
            var done = false;

            if (_daqCommunication.Connected())
            {
                _daqCommunication.SendGetProbeMeasurementsRequest(measurementRow, measurementColumn);
                done = _daqCommunication.ReceiveProbeMeasurementsRequest(ref amplitudeMeasurement, ref rMSMeasurement, ref phaseOut90,
                    ref phaseOut0, ref referenceAmplitudeMeasurement);
            }

            return done;
        }

        /// <summary>
        /// Matches commandId case-insensitively through ToUpper. Unknown commands set resultValue
        /// to null. Every failure, including a missing parameter, is logged at release level before
        /// returning false.
        /// </summary>
        private bool Execute(string commandId, object parameterValue, ref object resultValue)
        {
            var storeSuccess = false;

            switch (commandId.ToUpper())
            {
                case "SETFIXEDFREQUENCYSCAN":
                    if (parameterValue != null)
                    {
                        if (_scanConfiguration == null)
                        {
                            _scanConfiguration = new ScanConfiguration();
                        }

                        // Convert.ToInt64 accepts any convertible value, such as an int or the
                        // string "1000000". Success means the configuration still holds the
                        // requested frequency after the ref call, and resultValue reports the
                        // value found there.
                        var frequency = Convert.ToInt64(parameterValue);
                        _scanConfiguration.Frequency = frequency;
                        SetFixFrequencyScan(ref _scanConfiguration);
                        resultValue = _scanConfiguration.Frequency;
                        storeSuccess = (_scanConfiguration.Frequency == frequency);
                    }
                    break;
                case "SETREFERENCEANTENNA":
                    if (parameterValue != null)
                    {
                        if (_scanConfiguration == null)
                        {
                            _scanConfiguration = new ScanConfiguration();
                        }

                        // The parameter must be a boxed int for this unboxing cast to work; e.g. 8
                        // selects RF2Antenna1. Success is reported whenever a parameter is given.
                        var refAntenna = (int) parameterValue;
                        _scanConfiguration.ReferenceAntenna = (ReferenceAntenna) refAntenna;
                        SetFixFrequencyScan(ref _scanConfiguration);

                        resultValue = _scanConfiguration.ReferenceAntenna;
                        storeSuccess = true;
                    }
                    break;
                case "RUNFIXEDFREQUENCYSCAN":

                    if (_scanConfiguration == null)
                    {
                        _scanConfiguration = new ScanConfiguration();
                    }

                    // Uses whatever frequency and antenna earlier set commands left in
                    // _scanConfiguration, or a fresh configuration if none were sent. resultValue
                    // receives the array even when the read fails.
                    storeSuccess = RunFixFrequencyScan(ref _scanConfiguration);
                    resultValue = _scanConfiguration.ScanResult;
                    break;
                case "GETPROBEMEASUREMENT":
                    // Always measures row 1, column 1. The five values come back in
                    // GetMeasurements' order (amplitude, RMS, phase 90, phase 0, reference).
                    byte row = 1;
                    byte column = 1;
                    ushort amplitude = 0;
                    ushort rms = 0;
                    ushort phaseOut90 = 0;
                    ushort phaseOut0 = 0;
                    ushort referenceAmplitudeMeasurement = 0;
                    if (GetMeasurements(row, column, ref amplitude, ref rms, ref phaseOut90, ref phaseOut0,
                        ref referenceAmplitudeMeasurement))
                    {
                        // The ushort readings are widened to float so the caller gets a single
                        // float array.
                        var measurements = new float[5];
                        measurements[0] = amplitude;
                        measurements[1] = rms;
                        measurements[2] = phaseOut90;
                        measurements[3] = phaseOut0;
                        measurements[4] = referenceAmplitudeMeasurement;
                        resultValue = measurements;
                        storeSuccess = true;
                    }

                    break;
                default:
                    resultValue = null;
                    break;
            }

            if (!storeSuccess)
            {
                Trace.Log("Error executing controller command " + commandId + " ", Trace.TraceLevel.RELEASE);
            }

            return storeSuccess;
        }
    }
}
