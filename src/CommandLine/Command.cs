using System.Collections.Generic;

namespace CommandLine
{
    /// <summary>
    /// One command of the debug console, found by its name; Execute gets the words typed after the
    /// name and returns true when it did its work.
    /// </summary>
    public abstract class Command
    {
        public string Name { get; private set; }

        protected Command(string name)
        {
            Name = name;
        }

        public abstract bool Execute(List<string> args);
    }
}
