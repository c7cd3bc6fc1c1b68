/*
 * Records a reflected member, its type, and whether it is a field.
 */
#region Imports

using System;
using System.Reflection;

#endregion


namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
