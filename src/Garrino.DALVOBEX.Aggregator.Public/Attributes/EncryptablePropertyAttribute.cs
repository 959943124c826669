/*
 * Memberless marker attribute for properties, allowed once per property and inherited.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.Public.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class EncryptablePropertyAttribute : Attribute
    {
    }
}
