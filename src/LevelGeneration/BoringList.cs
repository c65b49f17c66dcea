/*
 * Holds a fixed set of common lowercase English words in a static hash set, built once before the
 * class is first used.
 */
namespace LevelGeneration {
    using System;
    using System.Collections.Generic;

    public static class BoringList {
        public static HashSet<String> boringList;

        /// <summary>
        /// One entry contains an apostrophe, so a lookup must match that exact spelling and
        /// lowercase form.
        /// </summary>
        static BoringList() {
            boringList = new HashSet<String>();
            boringList.Add("and");
            boringList.Add("because");
            boringList.Add("can't");
            boringList.Add("our");
            boringList.Add("should");
            boringList.Add("than");
            boringList.Add("upon");
            boringList.Add("which");
            boringList.Add("will");
            boringList.Add("with");
            boringList.Add("without");
        }

    }
}
