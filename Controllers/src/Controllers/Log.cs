/*
 * Appends each constructed Log's text as one line to a fixed file, creating its folder first and
 * ignoring any failure.
 */
using System;
using System.IO;

namespace Controllers
{
    public class Log
    {
        public Log(string str)
        {
            try
            {
                // create the log folder
                Directory.CreateDirectory(@"C:\ContextConversions");
                
                // Append mode creates the file when missing and keeps earlier entries.
                FileStream fs = new FileStream(@"C:\ContextConversions\log.txt", FileMode.Append);
                StreamWriter sw = new StreamWriter(fs);
                
                sw.WriteLine(str);

                sw.Close();
                fs.Close();
            }
            catch (Exception)
            {

            }
        }
    }
}
