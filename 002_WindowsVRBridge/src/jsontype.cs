/*
 * Lists the kinds of JSON node: number, string, array and object.
 */
using System;

public enum jsontype
{
    Value_Number,
    Value_String,
    Array,
    Object
};
