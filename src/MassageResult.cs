/*
 * One serialized news item, whose date is passed on and shown as a number.
 */
using System;

[Serializable]
public class MassageResult
{
    public string text;

    public string title;

    public long date;
}
