/*
 * Pairs a type with its field list; visible only inside this assembly.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin.Core
{
    // あんまりきれいなデータ構造ではない。
    internal struct CpSerializeInfo
    {
        public Type DataType;
        public List<CpFieldInfo> FieldList;
    }
}
