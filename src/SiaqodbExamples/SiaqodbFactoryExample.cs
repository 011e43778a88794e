using System;
using Sqo;

namespace SiaqodbExamples
{
   public class SiaqodbFactoryExample
    {
        internal static string siaoqodbPath;
        
        static Siaqodb instance;
        public SiaqodbFactoryExample()
        {

        }
        /// <summary>
        /// Call SetDBFolder BEFORE first call of GetInstance-D!!!
        /// In Silverlight!: Path= iso://MyFolderInsideIsolatedStorage
        /// </summary>
        /// <param name="folder">Folder where will be store Siaqodb DB</param>
        public static void SetDBFolder(string folder)
        {
            siaoqodbPath = folder;
        }
        /// <summary>
        /// Only one instance of Siaqodb object in one AppDomain.
        /// </summary>
        /// <returns>Siaqodb object</returns>
        public static Siaqodb GetInstance()
        {
            // Only the first call opens the database. A folder set later has no effect until
            // CloseDatabase runs.
            if (instance == null)
            {             

                    instance = new Siaqodb(siaoqodbPath);
                
            }
          
            return instance;

        }
        public static void CloseDatabase()
        {
            if (instance != null)
            {
                instance.Close();
                // Clearing the field lets the next GetInstance open a new instance at the current
                // folder.
                instance = null;
            }
        }
    }
}
