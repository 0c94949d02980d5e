// Stand-in for the CAD host program, which can't be had here. It does the host's part and no
// more: loads the subassembly DLL named by the first argument, creates the class by its full
// name and calls the methods named by the other arguments, in that order. An exception ends it
// with a non-zero exit.
using System;
using System.Reflection;

class Host
{
    static void Main(string[] args)
    {
        Assembly subassemblyDll = Assembly.LoadFrom(args[0]);
        Type subassemblyType = subassemblyDll.GetType("Subassembly.Bordstein_mit_Fase_und_Mulde_aus_Rechteckpflaster", true);
        object subassembly = Activator.CreateInstance(subassemblyType);
        for (int i = 1; i < args.Length; i++)
            subassemblyType.GetMethod(args[i]).Invoke(subassembly, null);
    }
}
