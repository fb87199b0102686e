// The phone on the console: dotnet run --project stubs/Phone -- [--data DIR] [--mic FILE.wav] [--send PATH-OR-CONTENT-URI] [--view URL]
// Commands: show, tap NAME-OR-TEXT (or #N, the number shown before a control), type NAME TEXT, toggle NAME, pick NAME INDEX, slide NAME VALUE, back,
// up, home, open, rotate, wait MS, quit. Device UI is printed; a question reads its answer from the next line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string Arg(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();
            var data = Arg("--data") ?? Path.Combine(Environment.CurrentDirectory, ".phone-data");

            var phone = new Phone(data, Arg("--mic"), (kind, detail) =>
            {
                Console.WriteLine($"[{kind}] {detail}");
                if (!Phone.Questions.Contains(kind)) return null;
                Console.Write("answer> ");
                return Console.ReadLine();
            });
            phone.Start(Arg("--send"), Arg("--view"));
            Console.Write(phone.Show());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                var rest = words.Length > 1 ? words[1] : "";
                try
                {
                    switch (words[0])
                    {
                        case "quit": phone.Dispose(); return 0;
                        case "show": break;
                        case "tap": phone.Tap(rest); break;
                        case "toggle": phone.Toggle(rest); break;
                        case "type": var t = rest.Split(' ', 2); phone.Type(t[0], t.Length > 1 ? t[1] : ""); break;
                        case "pick": var p = rest.Split(' '); phone.Pick(p[0], int.Parse(p[1])); break;
                        case "slide": var s = rest.Split(' '); phone.Slide(s[0], double.Parse(s[1], CultureInfo.InvariantCulture)); break;
                        case "back": phone.Back(); break;
                        case "up": phone.Up(); break;
                        case "home": phone.Home(); break;
                        case "open": phone.Open(); break;
                        case "rotate": phone.Rotate(); break;
                        case "wait": Thread.Sleep(int.Parse(rest)); break;
                        default: Console.WriteLine("unknown command: " + words[0]); continue;
                    }
                    phone.Settle();
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
                Console.Write(phone.Show());
            }
            phone.Dispose();
            return 0;
        }
    }
}
