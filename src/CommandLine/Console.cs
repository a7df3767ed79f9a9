using System.Collections.Generic;
using UnityEngine;

namespace CommandLine
{
    /// <summary>
    /// The debug console: holds the commands by name and runs a typed line. Its output goes to the
    /// log and to the DebugMenuScript text beside it, when there is one.
    /// </summary>
    public class Console : MonoBehaviour
    {
        private static Console instance;

        public static Console Instance
        {
            get { return instance; }
        }

        public DebugMenuScript output;

        private Dictionary<string, Command> commands = new Dictionary<string, Command>();

        void Awake()
        {
            instance = this;
            if (output == null)
            {
                output = GetComponent<DebugMenuScript>();
            }
            Register(new Help("help"));
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public void Register(Command cmd)
        {
            commands[cmd.Name.ToLower()] = cmd;
        }

        /// <summary>
        /// The first word names the command, the others are its arguments. An unknown name is
        /// reported and gives false.
        /// </summary>
        public bool Run(string line)
        {
            if (string.IsNullOrEmpty(line))
            {
                return false;
            }
            List<string> words = new List<string>(line.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
            if (words.Count == 0)
            {
                return false;
            }
            string name = words[0].ToLower();
            words.RemoveAt(0);

            Command cmd;
            if (!commands.TryGetValue(name, out cmd))
            {
                Helpers.Result("Unknown command: " + name, false);
                return false;
            }
            return cmd.Execute(words);
        }

        /// <summary>
        /// Writes the name of every command, in the order they were registered.
        /// </summary>
        public void AvailableCommands()
        {
            foreach (string name in commands.Keys)
            {
                Helpers.Result(name, true);
            }
        }

        public void Write(string text)
        {
            if (output != null)
            {
                output.AddText(text + "\n");
            }
        }
    }
}
