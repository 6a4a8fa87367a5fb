using System;
using System.Net;
using System.Windows.Forms;
using EvviBex.Classes.Forms;

namespace EvviBex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // TLS 1.2 is forced before any request is made, so every portal call made later in the
            // session uses it.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            Application.Run(new MainForm());
        }
    }
}
