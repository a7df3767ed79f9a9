using System;
using System.Collections.Generic;

namespace CommandLine
{
	/// <summary>
	/// Help command.
	/// 
	/// This command will list all available commands within the console
	/// </summary>
    public class Help : Command
    {

        public Help(string name)
            : base(name)
        {
        }

        public override bool Execute(List<string> args)
        {
            // Lists commands only when a console instance exists.
            if (Console.Instance != null)
            {
                Console.Instance.AvailableCommands();
				Helpers.Result("The following commands are available:",true);
            }

            // Returns false whether or not the commands were listed.
            return false;
        }
    }
}
