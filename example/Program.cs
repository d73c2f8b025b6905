/*
 * Runs one 2025 Form 1096 job from the command line. It finds the handler class in the assembly of
 * _1096 whose three attributes match the form type, the year and the template named by the first
 * argument, and creates it. It then reads the job file and either writes a PDF to the third
 * argument's path or sends the forms to the printer. Any failure ends as a message on standard
 * error and exit code 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using FireFormData.Forms2025;
using FireFormInterfaces;

// The host's part: finds the 1096 handler of 2025 for a template by its attributes, and runs it.
// dotnet run --project example -- <template name> <job.json> [<out.pdf>]
namespace Example
{
    /// <summary>
    /// The shape of job.json; the initializers keep an omitted Parameters or Forms as empty
    /// defaults rather than null.
    /// </summary>
    public class Job
    {
        public PrintParameters Parameters { get; set; } = new PrintParameters();
        public List<_1096> Forms { get; set; } = new List<_1096>();
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: <template name> <job.json> [<out.pdf>]");
                return 1;
            }
            try
            {
                // A type missing any of the three attributes yields null through ?. and fails its
                // comparison; with several matches, the first in GetTypes order wins.
                Type handler = typeof(_1096).Assembly.GetTypes().FirstOrDefault(t =>
                    t.GetCustomAttribute<FormTypeAttribute>()?.FormType == "1096" &&
                    t.GetCustomAttribute<FormYearAttribute>()?.Year == 2025 &&
                    t.GetCustomAttribute<PrintAttribute>()?.Template == args[0]);
                if (handler == null)
                {
                    throw new Exception("No print handler for " + args[0]);
                }
                object instance = Activator.CreateInstance(handler);

                JsonSerializerOptions options = new JsonSerializerOptions();
                // Lets enums be written by name in the job file, as "PrintType": "DataOnly".
                options.Converters.Add(new JsonStringEnumConverter());
                Job job = JsonSerializer.Deserialize<Job>(File.ReadAllText(args[1]), options);
                List<object> forms = job.Forms.Cast<object>().ToList();

                if (args.Length > 2)
                {
                    // The handler must implement IPrint here and IPhysicalPrint in the other
                    // branch; otherwise the cast throws and the catch reports it.
                    using (Stream pdf = ((IPrint)instance).PrintToPDF(forms, job.Parameters))
                    using (FileStream file = File.Create(args[2]))
                    {
                        pdf.CopyTo(file);
                    }
                }
                else
                {
                    ((IPhysicalPrint)instance).Print(forms, job.Parameters);
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
