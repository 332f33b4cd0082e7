/*
 * Declares a disposable class whose constructor and Dispose do no work.
 */
using System;
using System.Management;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.DirectoryServices;

namespace FlamingoNXtNet
{
    public class FlamingoRenderFarmSlicing : IDisposable
    {
        public void Dispose()
        {
           
        }

        public FlamingoRenderFarmSlicing()
        {
           
        }
        
    }
}
