/*
 * Holds a player's name, last login time and an OID property.
 */
using System;

namespace GameEntities
{
    public class Player
    {
        public string Name;
        public int OID { get; set; }
        public DateTime LastLogin;

    }
}
