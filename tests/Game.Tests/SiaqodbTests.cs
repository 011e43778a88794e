using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SiaqodbExamples;
using Sqo;
using Sqo.Attributes;
using Xunit;

namespace Game.Tests
{
    public class SiaqodbTests : IDisposable
    {
        public class Part
        {
            [Index, UniqueConstraint] public int id;
            public string name;
            public int OID { get; set; }
        }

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

        [Fact]
        public void StoringTheSameObjectAgainUpdatesItInPlace()
        {
            Siaqodb db = new Siaqodb(folder);
            Employee first = new Employee { FirstName = "Ann" };
            db.StoreObject(first);
            db.StoreObject(new Employee { FirstName = "Bob" });
            first.Age = 40;
            db.StoreObject(first);
            Assert.Equal(new[] { "Ann 40 OID 1", "Bob 0 OID 2" },
                db.LoadAll<Employee>().Select(e => e.FirstName + " " + e.Age + " OID " + e.OID));
        }

        [Fact]
        public void ASecondObjectWithTheSameUniqueValueIsRefused()
        {
            Siaqodb db = new Siaqodb(folder);
            db.StoreObject(new Part { id = 7, name = "first" });
            Assert.ThrowsAny<Exception>(() => db.StoreObject(new Part { id = 7, name = "second" }));
            Assert.Equal("first", Assert.Single(db.LoadAll<Part>()).name);
        }

        [Fact]
        public void DropTypeRemovesOnlyThatType()
        {
            Siaqodb db = new Siaqodb(folder);
            db.StoreObject(new Part { id = 1 });
            db.StoreObject(new Company { Name = "Acme" });
            db.DropType<Part>();
            Assert.Empty(db.LoadAll<Part>());
            Assert.Single(db.LoadAll<Company>());
        }

        [Fact]
        public void AReopenedFolderFindsTheObjects()
        {
            Siaqodb db = new Siaqodb(folder);
            db.StoreObject(new Part { id = 3, name = "kept" });
            db.Close();
            Siaqodb reopened = new Siaqodb(folder);
            Assert.Equal("kept", reopened.LoadAll<Part>().Single(p => p.id == 3).name);
            reopened.StoreObject(new Part { id = 4 });
            Assert.Equal(2, reopened.LoadAll<Part>().Single(p => p.id == 4).OID);
        }
    }
}
