// Runs the Siaqodb examples of src/SiaqodbExamples on a database folder and prints what they log:
//   dotnet run --project examples/SiaqodbExamples -- FOLDER
using System;
using System.IO;
using System.Linq;
using SiaqodbExamples;
using Sqo;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: SiaqodbExamples FOLDER");
            return 2;
        }
        Directory.CreateDirectory(args[0]);
        SiaqodbFactoryExample.SetDBFolder(args[0]);
        // The example classes are internal to Game, so they are found through IExample.
        foreach (Type type in typeof(IExample).Assembly.GetTypes()
                     .Where(t => typeof(IExample).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract)
                     .OrderBy(t => t.Name))
        {
            Console.WriteLine("== " + type.Name);
            IExample example = (IExample)Activator.CreateInstance(type);
            example.Log = Console.WriteLine;
            example.Run();
        }
        Siaqodb siaqodb = SiaqodbFactoryExample.GetInstance();
        Console.WriteLine("== stored");
        Console.WriteLine("BigClass: " + siaqodb.LoadAll<BigClass>().Count);
        Console.WriteLine("MyClassWithLists: " + siaqodb.LoadAll<MyClassWithLists>().Count);
        SiaqodbFactoryExample.CloseDatabase();
        return 0;
    }
}
