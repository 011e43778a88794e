/*
 * Keeps one lazily opened Siaqodb database in a "database" folder under the process's current
 * directory, creating the folder if needed; CloseDatabase closes it and clears the cache so the
 * next GetInstance opens a fresh one.
 */
using System;
using System.IO;
using Sqo;
using UnityEngine;

namespace SiaqodbDemo
{
	public class DatabaseFactory
	{
		public static string siaoqodbPath;
		static Siaqodb instance;

        public static Siaqodb GetInstance()
        {
            if (instance == null)
            {
				siaoqodbPath =  Environment.CurrentDirectory + Path.DirectorySeparatorChar + "database";				
				
                if (Directory.Exists(siaoqodbPath) == false)
                    Directory.CreateDirectory(siaoqodbPath);
                
				instance = new Siaqodb(siaoqodbPath);
            }

            return instance;
        }
		
		public static void CloseDatabase()
		{
			if(instance!=null)
			{
				instance.Close();
				instance = null;
			}
		}
		
    }
}
