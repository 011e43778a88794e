/*
 * Drops BigClass's stored data, stores one default BigClass whose fields span many primitive,
 * struct, string and enum types, then loads every stored BigClass back.
 */
using System;
using Sqo;

namespace SiaqodbExamples
{
    class AllTypesOfFieldsSupportedExample : BaseExample, IExample
    {
        #region IExample Members

        public void Run()
        {
            Siaqodb siaqodb = SiaqodbFactoryExample.GetInstance();

            //drop first type to have a blank start
            siaqodb.DropType<BigClass>();


            //insert a determinate object
            siaqodb.StoreObject(new BigClass());


            // After the drop, this list holds just the one object stored above.
            IObjectList<BigClass> lst = siaqodb.LoadAll<BigClass>();
        }
        #endregion
    }
    /// <summary>
    /// Most fields stay at their zero defaults when stored; only c, str and enn have initial
    /// values.
    /// </summary>
    public class BigClass:SqoDataObject
    {
        public int i;
        public uint iu;
        public short s;
        public ushort us;
        public byte b;
        public sbyte sb;
        public long l;
        public ulong ul;
        public float f;
        public double d;
        public decimal de;
        public bool bo;
        public char c = 'k';
        public String str = "test";
        public TimeSpan ts;
        public DateTime dt;
        public Guid g;
        public TestEnum enn=TestEnum.Two;
        
    }
    
}
