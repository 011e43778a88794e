using System;
using System.Collections.Generic;
using Sqo;
using System.Linq.Expressions;
using System.Reflection;
using Sqo.Attributes;

namespace SiaqodbExamples
{
    /// <summary>
    /// Snippet of examples from https://sqodb.com/Documentation/Documentation.htm#TOC_Lists
    /// </summary>
    class ListsArraysExample : BaseExample, IExample
    {

        public void Run()
        {
            // The first call opens the database at the folder given to SetDBFolder, and later
            // calls reuse that instance.
            Siaqodb siaqodb = SiaqodbFactoryExample.GetInstance();

            // we cannot delete entire class because we don't have a file for it
            // the following call is for demo, so we can run again the method and DB 
            // will be created again with new data
            siaqodb.DropType<MyClassWithLists>();

            // add some lists to each item
            for (int i = 0; i < 10; i++)
            {
                MyClassWithLists obj = new MyClassWithLists();
                obj.ID = i;

                obj.myList = new List<int>();
                // Only even IDs get elements j*i for j = 0..2, and odd IDs keep an empty list. ID
                // 2 gets 0, 2, 4, so it alone holds 2.
                if (i % 2 == 0)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        obj.myList.Add(j * i);
                    }

                }
                // Sqo also supports byte[]
                obj.blob = new byte[] { 1, 2, 3 };

                siaqodb.StoreObject(obj);

            }

            // another way is with compiled expression, called in a stongly-type manner
            ParameterExpression param = Expression.Parameter(typeof(MyClassWithLists), "myListObj");
            // The int type array selects the Contains(int) overload, and Public with Instance is
            // needed for GetMethod to find it.
            MethodInfo mi = typeof(List<int>).GetMethod("Contains", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(int) }, null);
            MethodCallExpression methCall = Expression.Call(Expression.Field(param,
                        typeof(MyClassWithLists).GetField("myList")), mi, new Expression[] { Expression.Constant(2) });

            // The hand-built tree is myListObj => myListObj.myList.Contains(2), the same filter a
            // written lambda would give.
            var query = siaqodb.Cast<MyClassWithLists>().Where(Expression.Lambda<Func<MyClassWithLists, bool>>(methCall, new ParameterExpression[] { param })
                    );

            Log("Following objects contains in myList prop element = 2:");
            foreach (MyClassWithLists myList in query)
            {
                Log("ID=" + myList.ID);
            }


        }
    }

    public class MyClassWithLists
    {
        public int OID { get; set; }
        public List<int> myList;
        public byte[] blob;
        /// <summary>
        /// Run never sets intArr, so every stored object keeps it null.
        /// </summary>
        public int[] intArr;
        public int ID { get; set; }
    }

}
