/*
 * Joins the given strings into one, for the texts the UI builds from numbers and labels.
 */
using System.Text;

public static class StringMaker
{
    static readonly StringBuilder builder = new StringBuilder();

    public static string Append(params string[] parts)
    {
        builder.Length = 0;
        for (int i = 0; i < parts.Length; i++)
            builder.Append(parts[i]);
        return builder.ToString();
    }
}
