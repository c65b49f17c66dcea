/*
 * Holds a fixed set of short lowercase English words in a static hash set, filled once before the
 * class is first used.
 */
namespace LevelGeneration {
    using System;
    using System.Collections.Generic;

    public static class BlackList {
        public static HashSet<String> blackList;

        /// <summary>
        /// The default string comparer is case-sensitive, so only exact lowercase strings match an
        /// entry.
        /// </summary>
        static BlackList() {
            blackList = new HashSet<String>();
            blackList.Add("an");
            blackList.Add("but");
            blackList.Add("for");
            blackList.Add("has");
            blackList.Add("if");
            blackList.Add("in");
            blackList.Add("is");
            blackList.Add("it");    
            blackList.Add("not");
            blackList.Add("of");
            blackList.Add("on");
            blackList.Add("or");
            blackList.Add("so");
            blackList.Add("the");
            blackList.Add("to");
        }
    }
}
