/*
 * Keeps a rotating text log of up to ten ViewerLog_N.txt files in the per-user application-data
 * folder, through static state shared by every caller. The static constructor picks the first file
 * that is missing or under the size cap. StartLogging opens it for appending, and Log writes
 * nothing until then. Each Log call writes a timestamped line and then lets SwitchFile act once
 * the file reaches the cap: it closes it, advances the index with wraparound, deletes the file at
 * the new index and opens it fresh.
 */
namespace Shared
{
    using System.IO;

    public static class Trace
    {
        // Trace Level Control Security
        public enum TraceLevel { DEBUG = 0, LEVEL1 = 1, RELEASE = 2, info = LEVEL1, Info = LEVEL1 }

        /// <summary>
        /// Log writes a message only when its level is at least this one, so RELEASE messages
        /// always pass and DEBUG lets everything through. Set by StartLogging.
        /// </summary>
        public static TraceLevel CurrentTracerLevel;

        private static bool _startLogging;
        private static int _currentFileNameIndex; // We cycle between 0 and 9.
        private static readonly int _numberOfFiles;
        private static readonly long _maxFileSize;

        private static FileStream _logFile;
        private static string _logFileName;
        /// <summary>
        /// Guards against re-entry: SwitchFile calls CloseLogFile and OpenLogFile, which themselves
        /// call Log, and this flag stops those calls from switching again.
        /// </summary>
        private static bool _fileSwitching;

        static Trace()
        {
            _startLogging = false;
            _currentFileNameIndex = 0; 
            _numberOfFiles = 10;         // Maximum amount of files that we want to have. (Multiple of 10)
            _maxFileSize = 1000000;     // Maximum size of every file. 

            _fileSwitching = false;

            _currentFileNameIndex = 0;
            // Must follow the two assignments above, because FindCurrentFileIndex reads
            // _numberOfFiles and _maxFileSize, which are 0 until then.
            FindCurrentFileIndex();

            CurrentTracerLevel = TraceLevel.RELEASE;
        }

        /// <summary>
        /// An entry is the timestamp, the level's enum name, " : " and the message, e.g.
        /// Log("Ready\n", TraceLevel.RELEASE) writes "&lt;timestamp&gt;: RELEASE : Ready" and one
        /// newline. Exceptions from writing or switching are caught and printed to the console, not
        /// thrown to the caller.
        /// </summary>
        public static void Log(string message, TraceLevel traceLevel = TraceLevel.RELEASE, bool flush = true)
        {
            if (_startLogging && message!=null)
            {
                if (traceLevel >= CurrentTracerLevel)
                {
                    message = message.TrimEnd('\n'); // Remove last endline \n if it exists

                    message = traceLevel + " : " + message; // Add the trace level

                    System.DateTime time = System.DateTime.Now;

                    try
                    {
                        byte[] timeBytes = new System.Text.UTF8Encoding(true).GetBytes(time.ToString("dd/MM/yyyy H:mm:ss:fff: "));
                        _logFile.Write(timeBytes, 0, timeBytes.Length);
                        byte[] messageBytes = new System.Text.UTF8Encoding(true).GetBytes(message);
                        _logFile.Write(messageBytes, 0, messageBytes.Length);
                        
                        // After the trim and the level prefix, the message is non-empty and does
                        // not end in '\n', so exactly one newline is added.
                        if (messageBytes[messageBytes.Length-1] != '\n')
                        {
                            _logFile.WriteByte((byte)'\n');
                        }

                        if (flush)
                        {
                            _logFile.Flush();
                        }

                        // Switch Files
                        if (!_fileSwitching)
                        {
                            SwitchFile(); // It will only switch if the file size is exceeded
                        }
                    }
                    catch (System.Exception ex)
                    {
                        System.Console.WriteLine(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Always updates the level; when the log is already open, that is all it does.
        /// </summary>
        public static void StartLogging(TraceLevel tracerLevel)
        {
            CurrentTracerLevel = tracerLevel;

            if (!_startLogging)
            {
                OpenLogFile();
            }
        }

        public static void StopLogging()
        {
            if (_startLogging)
            {
                CloseLogFile();
            }
        }

        /// <summary>
        /// Truncates only the current file. If logging is stopped, the file is opened just for
        /// truncation and closed again, and is created if missing.
        /// </summary>
        public static void ClearLogFile()
        {
            if (_startLogging)
            {
                _logFile.SetLength(0);
                _logFile.Flush();
            }
            else
            {
                try
                {
                    _logFile = System.IO.File.Open(_logFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
                    _logFile.SetLength(0);
                    _logFile.Flush();
                    _logFile.Close();
                    _logFile.Dispose();
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }
        }

        public static string CurrentFileName()
        {
            return _logFileName;
        }

        /// <summary>
        /// FileShare.Read lets other programs read the log while it is open, and the seek makes
        /// writes append to existing content. _startLogging is set before the banner calls because
        /// Log drops messages while it is false.
        /// </summary>
        private static void OpenLogFile()
        {
            _logFile = System.IO.File.Open(_logFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
            _logFile.Seek(0, SeekOrigin.End);

            _startLogging = true;

            Log($"****************** Start Logging ViewerLog_{_currentFileNameIndex}.txt *****************", TraceLevel.RELEASE);

            ApplicationInfo applicationInfo = new ApplicationInfo();
            string trace = applicationInfo.AssemblyProduct + ", " + applicationInfo.AssemblyVersion + ", "
                         + applicationInfo.AssemblyCopyright + ", " + applicationInfo.AssemblyDescription;
            Log(trace, TraceLevel.RELEASE);
        }

        /// <summary>
        /// The end banner is written before _startLogging is cleared, for the same reason.
        /// </summary>
        private static void CloseLogFile()
        {
            Log($"****************** End Logging ViewerLog_{_currentFileNameIndex}.txt *****************", TraceLevel.RELEASE);

            _startLogging = false;
            _logFile.Close();
            _logFile.Dispose();
        }
        
        private static void SwitchFile()
        {
            // Uses the stream position after the write, so a file can pass the cap by up to one
            // entry before switching. E.g. from index 9 the next index wraps to 0, and the old
            // ViewerLog_0.txt is deleted before reopening.
            if (_logFile.Position >= _maxFileSize)
            {
                _fileSwitching = true;

                CloseLogFile();

                _currentFileNameIndex++;
                if (_currentFileNameIndex >= _numberOfFiles)
                {
                    _currentFileNameIndex = 0;
                }

                // Delete if the file exists
                string fileNameDelete = EMPaths.ApplicationDataFolder($"ViewerLog_{_currentFileNameIndex}.txt");

                if (File.Exists(fileNameDelete))
                {
                    File.Delete(fileNameDelete);
                }

                _logFileName = EMPaths.ApplicationDataFolder($"ViewerLog_{_currentFileNameIndex}.txt");
                OpenLogFile();

                _fileSwitching = false;
            }
        }

        /// <summary>
        /// If all ten files exist at or over the cap, no break occurs and the index stays 0. The
        /// first write after opening then switches to index 1, deleting that file's old content.
        /// </summary>
        private static void FindCurrentFileIndex()
        {
            _currentFileNameIndex = 0;

            for (int i = 0; i < _numberOfFiles; i++)
            {
                string fileName = EMPaths.ApplicationDataFolder($"ViewerLog_{i}.txt");

                if (!File.Exists(fileName))  // It doesnt exist start with this one.
                {
                    _currentFileNameIndex = i;
                    break;
                }

                FileInfo fi = new FileInfo(fileName);

                if (fi.Length < _maxFileSize)
                {          
                    _currentFileNameIndex = i;
                    break;
                }
            }

            _logFileName = EMPaths.ApplicationDataFolder($"ViewerLog_{_currentFileNameIndex}.txt");
        }
    }
}
