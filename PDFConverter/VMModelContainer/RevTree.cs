/*
 * Holds parts grouped under string keys in partGroups, which the constructor creates empty, along
 * with a state-file string that starts empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.Runtime.CompilerServices;

namespace VMModelContainer
{
    public class RevTree
    {
        public Dictionary<string, List<VMPart>> partGroups;
        String mStateFile;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RevTree()
        {
            partGroups = new Dictionary<string, List<VMPart>>();
            mStateFile = "";
        }
    }
}
