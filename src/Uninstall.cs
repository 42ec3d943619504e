/*
 * Uninstalls the tool after a console confirmation: it removes the C:\AnonimTool folder, empties
 * the user's local Temp folder, and, if asked, runs pip to uninstall a fixed list of Python
 * packages. Main only asks the question, and UninstallFunction runs the steps in a fixed order.
 * Each step sits in its own try/catch, so a failure is printed and the next step still runs. Every
 * path through the program ends with Environment.Exit(1).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

class Program
{
    static void Main(string[] args)
    {
        Console.Title = "DON'T LEAVE US :(";
        Console.ForegroundColor = ConsoleColor.Red;
        Console.Clear();
        Console.WriteLine(@"
 _____     _         _       _ _         
|  |  |___|_|___ ___| |_ ___| | |___ ___ 
|  |  |   | |   |_ -|  _| .'| | | -_|  _|
|_____|_|_|_|_|_|___|_| |__,|_|_|___|_|  
");
        Console.Write("Are you sure? (Y,N)  ");
        string choice = Console.ReadLine();

        // Only "Y" or "y" goes on. Any other answer exits at once, including an empty line or null
        // when input has ended.
        if (choice == "Y" || choice == "y")
        {
            UninstallFunction();
        }
        else
        {
            Environment.Exit(1);
        }
    }

    /// <summary>
    /// Each step's exception is caught here and shown for three seconds, so the user can read it
    /// before the next step starts.
    /// </summary>
    static void UninstallFunction()
    {
        Console.WriteLine("We are so sad because you are leaving us : (");
        Thread.Sleep(1000);

        Console.WriteLine("Deleting AnonimTool in C:/AnonimTool...");
        try
        {
            DeleteAnonimFromCFunction();
            Console.WriteLine("Successfully deleted folder AnonimTool!");
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error: {e.Message}");
            Thread.Sleep(3000);
        }

        Console.WriteLine("Deleting temp folders...");
        try
        {
            DeleteTemp();
            Console.WriteLine("Successfully deleted temp folders!");
        }
        catch (Exception e)
        {
            Console.WriteLine($"Error: {e.Message}");
            Thread.Sleep(3000);
        }

        Thread.Sleep(1500);
        Console.Write("You want to uninstall libs (0,1) > ");
        string uninstalllib = Console.ReadLine();

        // Only the exact answer "1" removes the packages. Both branches end the process with exit
        // code 1.
        if (uninstalllib == "1")
        {
            Console.WriteLine("Uninstalling libs...");
            try
            {
                DeleteLibs();
                Console.WriteLine("Successfully deleted libs!");
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error: {e.Message}");
                Thread.Sleep(3000);
            }

            Thread.Sleep(1500);
            Console.Clear();
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("Successfully deleted AnonimTool, Bye :( ..");
            Thread.Sleep(3000);
            Environment.Exit(1);
        }
        else
        {
            Environment.Exit(1);
        }
    }

    /// <summary>
    /// Clears the contents of C:\AnonimTool but never deletes that root folder, because the
    /// enumerations below list only what is beneath it.
    /// </summary>
    static void DeleteAnonimFromCFunction()
    {
        string folder = @"C:\AnonimTool";

        // Files whose path ends in "uninstall.exe" are kept. A file that can't be deleted is
        // reported and skipped. If the root folder is missing, the enumeration itself throws, and
        // the caller reports it.
        foreach (var file in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
        {
            if (!file.EndsWith("uninstall.exe"))
            {
                try
                {
                    File.Delete(file);
                }
                catch (UnauthorizedAccessException)
                {
                    Console.WriteLine("PermissionError: " + file);
                }
                catch (IOException)
                {
                    Console.WriteLine("IOError: " + file);
                }
            }
        }

        // Reverse() reads the whole listing before any deletion starts. Subdirectories, which are
        // listed after their parent, are then tried before it.
        foreach (var dir in Directory.EnumerateDirectories(folder, "*", SearchOption.AllDirectories).Reverse())
        {
            if (!dir.EndsWith(".git"))
            {
                try
                {
                    // This non-recursive delete fails on any folder that still holds something,
                    // for example a kept uninstall.exe or a skipped .git folder. That failure is
                    // reported as an IOError. Access errors are ignored without a message.
                    Directory.Delete(dir);
                }
                catch (IOException)
                {
                    Console.WriteLine("IOError: " + dir);
                }
                catch (UnauthorizedAccessException)
                {}
            }
        }
    }

    static void DeleteTemp()
    {
        string username = Environment.UserName;
        // The path is built from the user name under C:\Users, not read from the TEMP environment
        // variable.
        string tempFolder = $@"C:\Users\{username}\AppData\Local\Temp";

        foreach (var file in Directory.EnumerateFiles(tempFolder, "*", SearchOption.AllDirectories))
        {
            DeletePath(file);
        }

        // Runs after the file pass. Folders are removed recursively, so later entries may already
        // be gone and then match neither Exists check in DeletePath.
        foreach (var dir in Directory.EnumerateDirectories(tempFolder, "*", SearchOption.AllDirectories))
        {
            DeletePath(dir);
        }

        void DeletePath(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                else if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (UnauthorizedAccessException)
            {
                Console.WriteLine("PermissionError: " + path);
            }
            catch (IOException)
            {
                Console.WriteLine("IOError: " + path);
            }
        }
    }

    static void DeleteLibs()
    {
        // The "openai==0.28" entry passes a version specifier to pip.
        string[] libs = new string[]
        {
            "bs4", "pystyle", "colorama", "pyfiglet", "folium", "phonenumbers",
            "requests", "asyncio", "psutil", "uuid", "datetime", "faker", "pyperclip",
            "keyboard", "torch", "torchvision", "legacy", "pillow", "openai==0.28", 
            "telethon", "gitpython", "beautifulsoup4"
        };

        foreach (var lib in libs)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "pip",
                    Arguments = $"uninstall -y {lib}",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                // Each pip process finishes before the next one starts. The exit code is never
                // read, so only a failure to start pip shows an error.
                using (Process process = Process.Start(psi))
                {
                    process.WaitForExit();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error uninstalling {lib}: {e.Message}");
            }
        }
    }
}
