namespace CommandLine
{
    /// <summary>
    /// Output of the debug console's commands.
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Logs a command's result (a failure as an error) and shows it in the console, when one is
        /// open.
        /// </summary>
        public static void Result(string text, bool success)
        {
            if (success)
            {
                D.Log("[Console] " + text);
            }
            else
            {
                D.LogError("[Console] " + text);
            }
            if (Console.Instance != null)
            {
                Console.Instance.Write(text);
            }
        }
    }
}
