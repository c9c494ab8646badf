/*
 * Lists the six kinds a JSON value can be: string, object, array, number, bool, null.
 */
#define USE_NET4
using System;
using System.Security;
using System.Xml.Serialization;

namespace System.Json
{
    /// <summary>
    /// 表示值类型的枚举，此枚举指示相应JsonValue是什么类型的。
    /// </summary>
    public enum JsonType
    {
        String,
        Object,
        Array,
        Number,
        Bool,
        Null
    };
}
