/*
 * Memberless marker attribute that can be placed on properties and fields.
 */
using System;

namespace Garrino.DALVOBEX.Aggregator.Public.Attributes
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RuntimeOnlyPropertyAttribute : Attribute
    {
    }
}
