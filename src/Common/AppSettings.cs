using System;

/// <summary>
/// The addresses of cameras and servers, read from one place: the environment variable
/// APP_&lt;NAME&gt; (upper-cased) when it is set, else the default written in the code.
/// </summary>
public static class AppSettings
{
    public static string Get(string name, string defaultValue)
    {
        string value = Environment.GetEnvironmentVariable("APP_" + name.ToUpperInvariant());
        return string.IsNullOrEmpty(value) ? defaultValue : value;
    }
}
