using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SiaqodbExamples;
using Sqo;
using Xunit;

namespace Game.Tests
{
    public class SiaqodbTests : IDisposable
    {
        readonly string folder = Directory.CreateTempSubdirectory("sqo-").FullName;

        public void Dispose()
        {
            SiaqodbFactoryExample.CloseDatabase();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ExamplesStoreObjectsThatQueryBackAndLogTheFilteredOnes()
        {
            List<string> log = new List<string>();
            SiaqodbFactoryExample.SetDBFolder(folder);
            for (int run = 0; run < 2; run++)
            {
                log.Clear();
                foreach (Type type in typeof(IExample).Assembly.GetTypes().Where(t => typeof(IExample).IsAssignableFrom(t) && t.IsClass))
                {
                    IExample example = (IExample)Activator.CreateInstance(type);
                    example.Log = log.Add;
                    example.Run();
                }
            }
            SiaqodbFactoryExample.CloseDatabase();

            Siaqodb db = new Siaqodb(folder);
            BigClass big = Assert.Single(db.LoadAll<BigClass>());
            Assert.Equal(('k', "test", TestEnum.Two, 1), (big.c, big.str, big.enn, big.OID));
            Assert.Equal(Enumerable.Range(0, 10), db.LoadAll<MyClassWithLists>().Select(o => o.ID).OrderBy(id => id));
            // Only ID 2 holds the element 2 (0, 2, 4); ID 0 holds 0, 0, 0 and ID 4 holds 0, 4, 8.
            Assert.Equal(new[] { "ID=2" }, log.Where(line => line.StartsWith("ID=")));
        }
    }
}
