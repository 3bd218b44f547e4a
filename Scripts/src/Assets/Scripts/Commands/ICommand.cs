using System;
using Promises;

namespace Assets.Scripts.Commands
{
    /// <summary>
    /// One step the message manager's queues run; the next step starts when the promise settles.
    /// </summary>
    public interface ICommand
    {
        Promise<Exception> Execute();
        string MessageAsString();
    }
}
