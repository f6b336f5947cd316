/*
 * Builds file paths inside the per-user application-data area and under the current working
 * directory. Application.UserAppDataPath ends in a version-specific folder, and every data path
 * here starts from its parent so files stay in one place across versions. The two config-folder
 * builders can create their subfolder; the other methods only combine strings. The Scans and
 * Instruments paths follow whatever the current directory is when called.
 */
namespace Shared
{
    using System.IO;
    using System.Windows.Forms;

    public class EMPaths
    {
        public static string ApplicationDataFolder(string fileName)
        {
            string directory = Directory.GetParent(Application.UserAppDataPath).FullName; 

            return Path.Combine(directory, fileName);
        }

        public static string ApplicationDataConfigFolder(uint eid, string fileName, bool createDirectory = true)
        {
            string directory = Directory.GetParent(Application.UserAppDataPath).FullName;
            // The eid is zero-padded to seven digits, e.g. 42 gives RFS_0000042; longer numbers
            // are kept whole, not cut.
            string folder = "RFS_"+eid.ToString().PadLeft(7, '0');
            string configPath = Path.Combine(directory, folder);

            // With createDirectory false, a missing folder is left absent and the returned path
            // points into it.
            if (!Directory.Exists(configPath) & createDirectory)
            {
                Directory.CreateDirectory(configPath);
            }

            return Path.Combine(configPath, fileName);
        }

        /// <summary>
        /// Returns the same base folder the other application-data methods combine with, without a
        /// file name.
        /// </summary>
        public static string ApplicationDataConfigFolder()
        {
            return Directory.GetParent(Application.UserAppDataPath).FullName;
        }

        public static string ApplicationDataConfigParametersFolder(string fileName, bool createDirectory)
        {
            string directory = Directory.GetParent(Application.UserAppDataPath).FullName;
            string folder = "ConfigParameters";
            string configPath = Path.Combine(directory, folder);

            if (!Directory.Exists(configPath) & createDirectory)
            {
                Directory.CreateDirectory(configPath);
            }

            return Path.Combine(configPath, fileName);
        }

        public static string ScansDataFolder(string fileName)
        {
            // No folder is created here, and the result changes if the process's current directory
            // changes.
            return Path.Combine(Path.Combine(Directory.GetCurrentDirectory(), "Scans"), fileName);
        }

        public static string InstrumentsDataFolder(string fileName)
        {
            return Path.Combine(Path.Combine(Directory.GetCurrentDirectory(), "Instruments"), fileName);
        }
    }
}
