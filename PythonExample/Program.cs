using System;
using System.Diagnostics;
using System.IO;
using Python.Runtime;

// Does Python's part for MyClass and MyConsoleClass: embeds CPython and runs example.py, which uses them through clr.
// The libpython to load is the setting PYTHONNET_PYDLL (read by pythonnet); without it, the one python3 on PATH names.
class Program
{
    static void Main()
    {
        if (string.IsNullOrEmpty(Runtime.PythonDLL))
            Runtime.PythonDLL = Python3("import sysconfig as s, os; print(os.path.join(s.get_config_var('LIBDIR'), s.get_config_var('INSTSONAME')))");
        PythonEngine.Initialize();
        using (Py.GIL())
            PythonEngine.Exec(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "example.py")));
        PythonEngine.Shutdown();
    }

    static string Python3(string code)
    {
        var psi = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
        psi.ArgumentList.Add("-c");
        psi.ArgumentList.Add(code);
        using (var p = Process.Start(psi))
            return p.StandardOutput.ReadToEnd().Trim();
    }
}
