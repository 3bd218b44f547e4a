using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// Runs one step of the rules in its turn in a queue.
    /// </summary>
    internal class ActionCommand : ICommand
    {
        private readonly string text;
        private readonly Action action;

        public ActionCommand(string text, Action action)
        {
            this.text = text;
            this.action = action;
        }

        public Promise<Exception> Execute()
        {
            var def = new Deferred<Exception>();
            action();
            def.Resolve();
            return def.Promise();
        }

        public string MessageAsString()
        {
            return text;
        }
    }
}
