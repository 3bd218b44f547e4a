using System;
using System.Collections.Generic;
using _GarvoVoLibs;
using Assets._GarvoVoLibs.Net.SignalRHubs;
using Assets.Scripts.Commands;
using Assets.Scripts.GameScreen;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.CXG.Controller;
using garvoVo.Logic.CXG.Model;

namespace _GarvoVoSharedScripts.MessageManagerNamespace
{
    /// <summary>
    /// Client side of the messaging: three command queues run on the main thread, one command at a
    /// time, each started only when the previous one's promise has settled. Display commands go
    /// first, then Interaction commands (moves to apply), then Request commands (moves made here),
    /// so a move is applied only after everything the previous move showed has finished. The queues
    /// may be filled from any thread; computer players call in from worker threads.
    /// </summary>
    public abstract class ClientMessageManagerBase<TGame, TPlayer, TStatistics, TSelf> : zfMonoBehaviourSingleton<TSelf> where TSelf : class
    {
        /// <summary>
        /// Moves made on this device in an online game, sent together at the end of the turn.
        /// </summary>
        public List<IddNetSignal> QueuedServerMessages { get; set; } = new List<IddNetSignal>();

        /// <summary>
        /// Text of the commands run so far, for the in-game console.
        /// </summary>
        public List<string> consoleMessages { get; set; } = new List<string>();

        private readonly object queueLock = new object();
        private readonly Queue<ICommand> displayQueue = new Queue<ICommand>();
        private readonly Queue<ICommand> interactionQueue = new Queue<ICommand>();
        private readonly Queue<ICommand> requestQueue = new Queue<ICommand>();
        private bool busy;
        private int generation;

        protected virtual void Start()
        {
            SetSpecificGameReferences();
            RegisterListeners();
        }

        protected virtual void Update()
        {
            RunQueues();
        }

        public void TryDisplay(ICommand command)
        {
            lock (queueLock) displayQueue.Enqueue(command);
        }

        public void TryInteraction(ICommand command)
        {
            lock (queueLock) interactionQueue.Enqueue(command);
        }

        public void TryRequest(ICommand command)
        {
            lock (queueLock) requestQueue.Enqueue(command);
        }

        /// <summary>
        /// Drops every waiting command; a command still running no longer holds up the queues.
        /// </summary>
        public void EmptyQueues()
        {
            lock (queueLock)
            {
                displayQueue.Clear();
                interactionQueue.Clear();
                requestQueue.Clear();
                busy = false;
                generation++;
            }
        }

        private void RunQueues()
        {
            while (true)
            {
                ICommand command;
                int started;
                lock (queueLock)
                {
                    if (busy)
                        return;
                    if (displayQueue.Count > 0)
                        command = displayQueue.Dequeue();
                    else if (interactionQueue.Count > 0)
                        command = interactionQueue.Dequeue();
                    else if (requestQueue.Count > 0)
                        command = requestQueue.Dequeue();
                    else
                        return;
                    busy = true;
                    started = generation;
                }

                try
                {
                    var text = command.MessageAsString();
                    if (!string.IsNullOrEmpty(text))
                        consoleMessages.Add(text);
                    var promise = command.Execute();
                    promise.Done(e => Settled(started));
                    promise.Fail(e =>
                    {
                        Db.LogException(command.GetType().Name + " failed", e);
                        Settled(started);
                    });
                }
                catch (Exception ex)
                {
                    Db.LogException(command.GetType().Name + " failed", ex);
                    Settled(started);
                }
            }
        }

        private void Settled(int started)
        {
            lock (queueLock)
            {
                if (started == generation)
                    busy = false;
            }
        }

        /// <summary>
        /// Leaves the open game for the main menu, or for the running-games list.
        /// </summary>
        public void RequestBackToMenu(bool toRunning)
        {
            MainGameScreenManager.Instance.EndGame(toRunning);
        }

        /// <summary>
        /// What is still queued for the game on screen is dropped; the other game is fetched and
        /// opened.
        /// </summary>
        public void RequestChangeGame(Guid gameId)
        {
            EmptyQueues();
            TryRequest(new RequestChangeGameCommand(gameId));
        }

        /// <summary>
        /// The surrender is applied by the rules in turn with the other moves; in an online game it
        /// goes to the server, whose takeover notice then reaches every seat.
        /// </summary>
        public void RequestSurrenderAction(Guid playerId, Guid gameId)
        {
            var messageManager = (ICXGMessageManager)this;
            if (GameHolder.Instance.Games[gameId].IsLocal)
                TryRequest(new ActionCommand("Surrender " + playerId, () => GameLogicController.Surrender(GameHolder.Instance.Games[gameId].Data, playerId, messageManager)));
            else
                TryRequest(new ActionCommand("Surrender " + playerId, () => GetGameHub().Surrender(new GuidSignal(gameId))));
        }

        public virtual void DisplayEndGameBecauseOfDueTime(int winnerid, Guid gameid, bool priority)
        {
        }

        public abstract IGameHubBase GetGameHub();

        protected abstract void SetSpecificGameReferences();

        protected abstract void RegisterListeners();
    }
}
