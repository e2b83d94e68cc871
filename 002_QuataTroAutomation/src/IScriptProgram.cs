/*
 * Script entry point that runs against given input and output streams and returns an Int32 code.
 */
using System;

namespace QuataTro.Automation
{
    public interface IScriptProgram
    {
        Int32  Main(System.IO.Stream stdin, System.IO.Stream stdout);
    }
}
