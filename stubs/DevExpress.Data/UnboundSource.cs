// Stand-in for DevExpress.Data, which no registry here serves: only the members that
// CUtility_Engine.Add_UnboundSourceProperty calls. A property keeps the name and type it is
// given, and the collection holds the properties added to it.
using System;
using System.Collections.ObjectModel;

namespace DevExpress.Data
{
    public class UnboundSourceProperty
    {
        public UnboundSourceProperty(string _strName, Type _type)
        {
            Name = _strName;
            Type = _type;
        }

        public string Name { get; }
        public Type Type { get; }
    }

    public class UnboundSourcePropertyCollection : Collection<UnboundSourceProperty>
    {
    }
}
