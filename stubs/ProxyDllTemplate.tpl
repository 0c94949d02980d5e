// Stand-in for the CAD host's proxy template, which can't be had here. The subassembly fills in
// its placeholders and compiles it; each method prints a line naming itself and the filled-in
// values, so a run shows that the call reached the compiled proxy.
using System;

namespace Autodesk.SubassemblyComposer.CivilRuntime
{
    public class %SubassemblyClassName_Proxy%
    {
        public void Draw() { Say("Draw"); }
        public void GetLogicalNames() { Say("GetLogicalNames"); }
        public void GetInputParameters() { Say("GetInputParameters"); }
        public void GetOutputParameters() { Say("GetOutputParameters"); }

        private static void Say(string method)
        {
            Console.WriteLine(method + ": %SubassemblyClassName_Proxy% %XamlFileName_Proxy% %Version_Proxy%");
        }
    }
}
