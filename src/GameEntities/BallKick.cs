/*
 * Holds a player name, score, registration time and an OID property.
 */
using System;

namespace GameEntities
{
    public class BallKick
    {
        public string PlayerName;
        public int OID { get; set; }
        public int Score;
        public DateTime DateRegistered;

    }
}
