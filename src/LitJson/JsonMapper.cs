/*
 * Declares delegates for JSON import, export and wrapper creation, in untyped internal and generic
 * public forms, plus a struct describing a reflected member.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal delegate object ImporterFunc (object input);

    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }

    internal delegate void ExporterFunc (object obj, JsonWriter writer);

    public delegate IJsonWrapper WrapperFactory();
    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
