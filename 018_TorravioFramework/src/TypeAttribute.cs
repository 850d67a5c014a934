/*
 * Attribute holding one Type, set by its constructor, in a public mutable field.
 */
using System;

namespace Torravio.Framework
{
    public class TypeAttribute : Attribute
    {
        public Type Type;

        public TypeAttribute( Type type)
        {
            this.Type = type; 
        }
    }
}
