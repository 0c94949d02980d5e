/*
 * Builds or reuses a proxy DLL beside this assembly, loads it by reflection and forwards four
 * parameterless calls to one shared instance of the proxy's class. The static constructor compiles
 * the proxy from a template when the DLL is missing or older than the template, then binds the
 * methods and creates the instance. Every public method depends on this setup having succeeded,
 * and all instances of this class share the same proxy object.
 */
using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Reflection;

	namespace Subassembly
	{
	    
	    
	    internal class Bordstein_mit_Fase_und_Mulde_aus_Rechteckpflaster
	    {
	        
	        /// <summary>
	        /// Shared by every instance and set once by InitializeMethods; the public methods
	        /// invoke these handles on this single proxy object.
	        /// </summary>
	        private static object _subassemblyProxy;
	        private static MethodInfo _DrawMethod, _GetLogicalNamesMethod, _GetInputParametersMethod, _GetOutputParametersMethod;
	
	        static Bordstein_mit_Fase_und_Mulde_aus_Rechteckpflaster()
	        {
	            _subassemblyProxy = null;
	            _DrawMethod = null;
	            _GetLogicalNamesMethod = null;
	            _GetInputParametersMethod = null;
	            _GetOutputParametersMethod = null;
	
	            // The proxy DLL sits next to this executing assembly, while the template sits next
	            // to the host application's executable.
	            string ExecutingDLL_Directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
	
	            string TargetDLL_FullPath = Path.Combine(ExecutingDLL_Directory, "774cabf79af140b3987dfbdcb45a5497_Proxy.dll");
	            string AppExecutable_Directory = Path.GetDirectoryName(Application.ExecutablePath);
	            string ProxyDLLTemplate_FullPath = Path.Combine(AppExecutable_Directory, "ProxyDllTemplate.tpl");
	
	            bool NeedToCompile = false;
	            // If the proxy exists but the template does not, the existing proxy is loaded as it is.
	            if (!File.Exists(TargetDLL_FullPath))
	                NeedToCompile = true;
	            else if(File.Exists(ProxyDLLTemplate_FullPath))
	            {
	                // Example: a proxy written before the template's last edit gives
	                // TargetDLLLastTime < TemplateLastTime, so it is rebuilt.
	                DateTime TargetDLLLastTime = File.GetLastWriteTime(TargetDLL_FullPath);
	                DateTime TemplateLastTime = File.GetLastWriteTime(ProxyDLLTemplate_FullPath);
	                if (TargetDLLLastTime < TemplateLastTime)
	                    NeedToCompile = true;
	            }
	
	            if (NeedToCompile)
	            {
	                // Each placeholder in the template is replaced with this class's name, file
	                // identifier and version before compiling.
	                string ClassCode = File.ReadAllText(ProxyDLLTemplate_FullPath);
	                ClassCode = ClassCode.Replace("%SubassemblyClassName_Proxy%", "Bordstein_mit_Fase_und_Mulde_aus_Rechteckpflaster");
	                ClassCode = ClassCode.Replace("%XamlFileName_Proxy%", "774cabf79af140b3987dfbdcb45a5497");
	                ClassCode = ClassCode.Replace("%Version_Proxy%", "10.5.604.0");
	
	                //Compile the proxy dll...
	                string dllWindowsForms = "System.Windows.Forms.dll";
	                string dllCSharp = "Microsoft.CSharp.dll";
	                string dllSystem = "System.dll";
	                string[] assembliesReferenced = new string[] { dllWindowsForms, dllCSharp, dllSystem };
	                // The stale proxy is removed so the compiler writes a fresh file at the same
	                // path.
	                if (File.Exists(TargetDLL_FullPath))
	                    File.Delete(TargetDLL_FullPath);
	
	                // CompileCodes throws on any compiler error, so in that case the proxy is
	                // never loaded.
	                CompileCodes(ClassCode, assembliesReferenced, TargetDLL_FullPath);
	            }
	
	            InitializeMethods(TargetDLL_FullPath);
	        }
	
	        private static void InitializeMethods(string dllFile)
	        {
	            // Any failure while loading, resolving the type or creating the instance throws
	            // from the static constructor, with the failure as its inner exception.
	            try
	            {
	                Assembly assembly = Assembly.LoadFrom(dllFile);
	                // Passing true makes GetType throw when the proxy lacks this type, instead of
	                // returning null.
	                Type targetSATPRuntimeType = assembly.GetType("Autodesk.SubassemblyComposer.CivilRuntime.Bordstein_mit_Fase_und_Mulde_aus_Rechteckpflaster", true);
	                // GetMethod returns null when no single public method of that name exists, so
	                // a later call to that wrapper would throw.
	                _DrawMethod = targetSATPRuntimeType.GetMethod("Draw");
	                _GetLogicalNamesMethod = targetSATPRuntimeType.GetMethod("GetLogicalNames");
	                _GetInputParametersMethod = targetSATPRuntimeType.GetMethod("GetInputParameters");
	                _GetOutputParametersMethod = targetSATPRuntimeType.GetMethod("GetOutputParameters");
	                // Requires a public parameterless constructor on the proxy type.
	                _subassemblyProxy = Activator.CreateInstance(targetSATPRuntimeType);
	            }
	            catch(Exception e)
	            {
	                throw new System.ApplicationException("Failed to load the proxy assembly!", e);
	            }
	        }

	        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
	        {
	            // The third argument asks for debug information; the output path makes the
	            // compiler write the DLL to disk.
	            System.CodeDom.Compiler.CompilerParameters oCompilerParameters = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);
	            oCompilerParameters.GenerateExecutable = false;
	            using (Microsoft.CSharp.CSharpCodeProvider oCSharpCodeProvider = new Microsoft.CSharp.CSharpCodeProvider())
	            {
	                System.CodeDom.Compiler.CompilerResults oCompilerResults = oCSharpCodeProvider.CompileAssemblyFromSource(oCompilerParameters, new string[] { sourceCodes });
	                if (oCompilerResults.Errors.HasErrors)
	                {
	                    // The message lists each compiler error on its own line after the heading.
	                    throw new System.ApplicationException("Failed to compile assembly from source!" + Environment.NewLine + string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<System.CodeDom.Compiler.CompilerError>(oCompilerResults.Errors)));
	                }
	            }
	        }

	        /// <summary>
	        /// Any exception thrown inside the proxy method reaches the caller wrapped in a
	        /// TargetInvocationException, and any return value is discarded.
	        /// </summary>
	        public void Draw()
	        {
	            _DrawMethod.Invoke(_subassemblyProxy, null);
	        }
	
	        public void GetLogicalNames()
	        {
	            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
	        }

	        public void GetOutputParameters()
	        {
	            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
	        }

	        public void GetInputParameters()
	        {
	            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
	        }

	    }
	}
