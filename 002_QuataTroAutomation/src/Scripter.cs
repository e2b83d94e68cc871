using System;
using System.Runtime.Remoting;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace QuataTro.Automation
{
	// Scripting systems, can be used to run simple scripts that can do things such as accept simple input and
	// write simple output. Very very basic for now, can be expanded in future.

	// The basis of all scripters. Programs get stdin, write output to stdout, which
	// are referenced Streams in IScriptProgram when we create it
	public class Scripter : IDisposable
	{

		public delegate void ScripterLogHandler(string message);

		private ScripterLogHandler m_LogHandler;
		public event ScripterLogHandler ScripterLog
		{
			add
			{
				m_LogHandler += value;
			}
			remove
			{
				m_LogHandler -= value;
			}
		}

		private string m_AssemblyFile = "";
		private string m_Source = "";
		private string m_CompileLog = "";

		// The connections to the executing script, its stdin and stdout
		protected int m_Result;
		protected MemoryStream m_Stdin;
		protected MemoryStream m_Stdout;

	
		private bool m_CompileOK = false;

		public Scripter()
		{
			m_Stdin = new MemoryStream();
			m_Stdout = new MemoryStream();
		}

		// IDispose: This deletes the compiled assembly file
		public void Dispose()
		{
			// An empty path means nothing is compiled or the file is already deleted, so calling
			// Dispose twice does nothing.
			if(m_AssemblyFile.Length == 0)
				return;

			try
				{
					File.Delete(m_AssemblyFile);
				}
				catch(Exception )
				{
				}
			m_AssemblyFile = "";
		}

		protected virtual void Reset()
		{
			Dispose();
		}
	
		public string Source
		{
			get
			{
				return m_Source;
			}
			set
			{
				m_Source = value;
			}
		}

		public string CompileLog
		{
			get
			{
				return m_CompileLog;
			}
		}
	
		public void LogMessage(string format, params object[] args)
		{
			if(m_LogHandler == null)
				return;
			string text = String.Format(format, args);
			m_LogHandler(text);
		}

		/// <summary>
		/// Writes the compile outcome to m_CompileOK and m_CompileLog and never throws: errors are
		/// logged instead.
		/// </summary>
		public void CompileThreadProc()
		{
			CodeDomProvider compiler = new CSharpCodeProvider();
			CompilerParameters parameters = new CompilerParameters();
			
			try
			{
				parameters.GenerateExecutable = false;
			
				// 1) Source is the actual C# code.
				// 4) the output assembly name is a new temp file
				// 6) the directory to drop them into
				// 2) the references
				string[] sources = new string[]
				{
					this.Source
				};

				// An assembly that we can remote (the one holding IScriptProgram), use its location
				string compref = typeof(IScriptProgram).Assembly.Location;
				// GetTempFileName creates the file, which the compiler then overwrites. It is
				// recorded before compiling, so Dispose removes it even when the compile fails.
				m_AssemblyFile = Path.GetTempFileName();
				string path = Path.GetTempPath();
				parameters.OutputAssembly = m_AssemblyFile;
				parameters.ReferencedAssemblies.Add( compref );

				CompilerResults results = compiler.CompileAssemblyFromSource(parameters, sources);

				if(results.Errors.Count == 0)
				{
					m_CompileOK = true;
				}
				else
				{
					// Log to string
					StringBuilder strErr = new StringBuilder();
					strErr.Append("CompilerError[s] :\r\n");
					foreach(CompilerError err in results.Errors)
					{
						string str = String.Format( "line:{0} error:{1} '{2}'\n", err.Line, err.ErrorNumber, err.ErrorText);
						LogMessage("{0}", str);
						strErr.Append( str );
					}
					strErr.Append("Source=\r\n#------------\r\n" + Source + "\r\n#------------\r\n");
					m_CompileLog = strErr.ToString();
				}
			}
			catch(Exception e)
			{
				m_CompileLog = "Scripter: Compile failed: " + e.Message;
				LogMessage("{0}", m_CompileLog);
			}
		}

		public virtual void Body(StringBuilder sb)
		{
		}
			// Builds Source for a console app ie main(String[] args)
		public bool BuildConsoleApp()
		{
			StringBuilder sb = new StringBuilder();

			// Wrap our code in a main program with args for stdin, stdout
			sb.Append("using System;using System.IO;namespace Scripter{public class Program : MarshalByRefObject,QuataTro.Automation.IScriptProgram{public int Main(Stream stdin,Stream stdout){");
		
			// So user just has sb the command body
			Body(sb);

			sb.Append("sw.Flush();return 0;}}}");
		
			return Compile(sb.ToString());
		}
		
		// Compiles your source  (Programs id set to Scripter::program)
		public bool Compile(string source)
		{
			// Cleared first so a failed compile can't report an earlier success. The caller blocks
			// until the compile thread finishes.
			m_CompileOK = false;
			Source = source;
			
			// Compile on a new thread (there are ui problems otherwise
			Thread t = new Thread(CompileThreadProc);
			t.SetApartmentState(ApartmentState.MTA);
			t.Start();
			
			// gah need this for off linking
			t.Join();
			return m_CompileOK;
		}

		public virtual int Execute()
		{
			if( m_CompileOK == false
				|| !File.Exists(m_AssemblyFile) )
			{
				throw new GEException("no valid assembly file available");
			}
			
			// Starts a new domain, loaded with the assembly from disk
			AppDomain domain = AppDomain.CreateDomain(Path.GetFileNameWithoutExtension(m_AssemblyFile));
			try
			{

			// Create the program in the new domain (which loads this assembly there too, from its file)
			ScriptProgramFactory pf = (ScriptProgramFactory) domain.CreateInstanceFromAndUnwrap(typeof(ScriptProgramFactory).Assembly.Location,typeof(ScriptProgramFactory).FullName);
			IScriptProgram p = pf.Create(m_AssemblyFile, "Scripter.Program", null);

			if(p != null)
			{
				m_Result = p.Main(m_Stdin, m_Stdout);
			}

			// Get rid of the proxy and the domain
			pf = null;
			p = null;
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		
			// Reset for read, return result
			m_Stdout.Seek(0, SeekOrigin.Begin);
			return m_Result;
		} // Execute
	} // Scripter class

	// Like the GERE engines, this is multi-threaded, so we can't use reflection to create our program, so
	// we create this 1 single thread one
	public class ScriptProgramFactory : MarshalByRefObject
	{
		const System.Reflection.BindingFlags bfi = System.Reflection.BindingFlags.CreateInstance|
			System.Reflection.BindingFlags.Public|
			System.Reflection.BindingFlags.Instance;

		public ScriptProgramFactory() : base()
		{
		}

		/// <summary>
		/// Runs inside the script's domain and loads the assembly there. If the type doesn't
		/// implement IScriptProgram it returns null, and Execute then skips Main.
		/// </summary>
		public IScriptProgram Create( string assemblyFile, string typeName, object[] constructArgs )
		{
			ObjectHandle obj = System.Activator.CreateInstanceFrom(assemblyFile, typeName,
				false, bfi, null, constructArgs, null, null);
			if(obj != null)
				return obj.Unwrap() as IScriptProgram;
			return null;
		}
	} // ScriptProgramFactory class
}
