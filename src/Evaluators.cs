/// <summary>
/// Wraps a regex match in a format string only when no letter or digit touches either side of it in
/// the original text.
/// </summary>
public static class Evaluators
{
    public static string Wrap(System.Text.RegularExpressions.Match m, string original, string format)
    {
        // A match covering the whole input has no neighbours, so it is always wrapped.
        if (m.Length != original.Length)
        {
            if (m.Index!=0 && char.IsLetterOrDigit(original[m.Index-1])) {
                return m.Value;
            }

            if (m.Index+m.Length != original.Length && char.IsLetterOrDigit(original[m.Index+m.Length])) {
                return m.Value;
            }
        }

        return string.Format(format, m.Value);
    }
}
