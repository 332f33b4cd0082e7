/*
 * Supplies the fixed contact and organization details that Rhino requests for the plug-in; each
 * override returns a constant string.
 */
using System;

using MIROZO.Rhino;

namespace FlamingoNXtNet
{
    public class FlamingoNXtNetPlugInAttributes : MRhinoPlugInAttributes
    {
        public override String Address()
        {
            // The embedded newline splits the address into a street line and a city line.
            return "100 Example Street\nSpringfield, ST  00000";
        }

        public override String Country()
        {
            return "USA";
        }

        public override String Email()
        {
            return "support@vendor.example";
        }

        public override String Fax()
        {
            return "555.555.0101";
        }

        public override String Organization()
        {
            return "Example Software Co.";
        }

        public override String Phone()
        {
            return "555.555.0100";
        }

        public override String UpdateURL()
        {
            // Update and website overrides return the same address.
            return "http://www.vendor.example";
        }

        public override String Website()
        {
            return "http://www.vendor.example";
        }
    }
}
