using System.Collections.Generic;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseModel;

namespace Assets.Scripts.AIBehaveRuntime
{
    /// <summary>
    /// Holds the computer player of each seat, by the seat's index in the game's sorted player
    /// list. SelectedAIIndex holds the AI level chosen for each seat; a seat asked for before
    /// InitAI gets a player of its chosen level then.
    /// </summary>
    public abstract class AIHolderBase<TAIObject, TAI, TGame> : zfMonoBehaviourSingleton<AIHolderBase<TAIObject, TAI, TGame>> where TAIObject : IAIObject<TAI, TGame> where TGame : IBaseGameBase
    {
        public int[] SelectedAIIndex { get; set; } = new int[4];

        private readonly Dictionary<int, TAIObject> instances = new Dictionary<int, TAIObject>();

        /// <summary>
        /// The logic reads the same switch through AlwaysAIBridge: every seat, the local ones
        /// included, is then played by the computer.
        /// </summary>
        public bool AlwaysAI
        {
            get { return AlwaysAIBridge.AlwaysAI; }
            set { AlwaysAIBridge.AlwaysAI = value; }
        }

        /// <summary>
        /// Hands seat index to the computer: its player is marked as AI, so the rules prompt it
        /// again after each of its moves, and it gets a computer player of the level chosen for
        /// it. With replace false, a seat that already has one keeps it.
        /// </summary>
        public void InitAI(int index, TGame game, bool replace)
        {
            game.BasePlayersDict()[game.PlayerGuidsSorted[index]].IsAI = true;
            lock (instances)
            {
                if (!replace && instances.ContainsKey(index))
                    return;
                instances[index] = CreateAI(SelectedAIIndex[index]);
            }
        }

        public TAIObject SelectedAI(int index)
        {
            lock (instances)
            {
                TAIObject ai;
                if (!instances.TryGetValue(index, out ai))
                    instances[index] = ai = CreateAI(SelectedAIIndex[index]);
                return ai;
            }
        }

        public void ClearAIInstances()
        {
            lock (instances)
            {
                instances.Clear();
            }
        }

        protected abstract TAIObject CreateAI(int level);
    }
}
