/*
 * Pairs a generated context type with its per-prefix method infos; the list is kept by reference,
 * so the caller's later changes to it show here.
 */
using System;
using System.Collections.Generic;

namespace Kontur.Forms.PropertiesCollector.Mechanics.Compile.Emitters.Dto
{
    internal class ContextTypeInfo
    {
        public ContextTypeInfo(Type type, List<ContextMethodInfo> contextMethodInfos)
        {
            Type = type;
            ContextMethodInfos = contextMethodInfos;
        }
        
        public Type Type { get; }
        public List<ContextMethodInfo> ContextMethodInfos { get; }

    }
}
