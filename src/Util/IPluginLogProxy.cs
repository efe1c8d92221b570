/*
 * Declares a seven-level logging surface from Verbose to Fatal. Each level accepts a plain
 * message, an exception with a message, or a template with values.
 */
using System;

namespace IxroTra.Util;

/// <summary>Logger-shaped wrapper kept centralized so log call sites can be changed in one place.</summary>
internal interface IPluginLogProxy
{
    void Verbose(string message);
    void Verbose(Exception exception, string message);
    /// <summary>
    /// A call with just a string binds to the single-string overload, not this one, because C#
    /// prefers a normal-form match over the expanded params form.
    /// </summary>
    void Verbose(string messageTemplate, params object[] values);

    void Debug(string message);
    void Debug(Exception exception, string message);
    void Debug(string messageTemplate, params object[] values);

    void Information(string message);
    void Information(Exception exception, string message);
    void Information(string messageTemplate, params object[] values);

    /// <summary>
    /// Info mirrors Information with the same three overloads, so callers can use either name.
    /// </summary>
    void Info(string message);
    void Info(Exception exception, string message);
    void Info(string messageTemplate, params object[] values);

    void Warning(string message);
    void Warning(Exception exception, string message);
    void Warning(string messageTemplate, params object[] values);

    void Error(string message);
    void Error(Exception exception, string message);
    void Error(string messageTemplate, params object[] values);

    void Fatal(string message);
    void Fatal(Exception exception, string message);
    void Fatal(string messageTemplate, params object[] values);
}
