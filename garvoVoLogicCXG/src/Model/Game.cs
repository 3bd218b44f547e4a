/*
 * Holds the whole state of one game: players, pieces, flowerbeds, nursery, garden path, turn
 * state, phase, random generator and bookkeeping. ValueCopy writes that state into another Game,
 * reusing the target's existing player, piece, flowerbed and round-description objects and
 * creating any that are missing. The copy constructor relies on it to build a copy. Lists are
 * rebuilt, while nested objects are copied through their own ValueCopy methods.
 */
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Tools;
using System;
using System.Collections.Generic;
using System.Linq;

namespace garvoVo.Logic.CXG.Model
{
    /// <summary>
    /// this stores the complete gamestate
    /// </summary>
    /// 
    [Serializable]
    public class Game : IBaseGame<Game, Player, Statistics>
    {
        public Guid TIdPre { get; set; }
        public Guid TIdPost { get; set; }

        public MetaGameInfos MetaGameInfos { get; set; }
        public NetworkGameInfos NetworkGameInfos { get; set; }
        public Guid Id { get; set; } //unique identifier for this game
        public List<TurnStep> TurnSteps { get; set; }
        public Guid CurrentPlayer { get; set; }
        public Guid PlayerOneID { get; set; }
        public Guid PlayerTwoID { get; set; }

        public List<Guid> PlayerGuidsSorted { get; set; }

        public void StripGameForSending()
        {
        }

        /// <summary>
        /// Returns a new list, so callers can add or remove entries without altering TurnSteps.
        /// </summary>
        public List<TurnStep> GetAllTurnSteps()
        {
            var ret = new List<TurnStep>();
            ret.AddRange(this.TurnSteps);
            return ret;
        }

        /// <summary>
        /// Builds a new dictionary, keyed by player Guid, whose values are the same Player objects
        /// viewed as IBasePlayerBase.
        /// </summary>
        public Dictionary<Guid, IBasePlayerBase> BasePlayersDict()
        {
            return Players.ToDictionary(pair => pair.Key, pair => (IBasePlayerBase)pair.Value);
        }

        public Game PreviousState { get; set; }

        

        public Dictionary<Guid, Player> Players { get; set; }

        

        public List<int> GardenPath { get; set; }

        public ActiveRoundDescription RoundDescription { get; set; }

        public GamePhase GamePhase { get; set; }

        public CoreClrRandom RandGenerator { get; set; }

        public Nursery Nursery { get; set; }

        public Dictionary<int, Piece> AllPieces { get; set; }

        public Dictionary<int, Flowerbed> AllFlowerbeds { get; set; }

        public int CentralFlowerBed { get; set; }

        public bool Rambled { get; set; }

        public bool Placed { get; set; }

        public List<Guid> PlayerOrder { get; set; }

        public int BeehiveTokensAwarded { get; set; }

        public List<Actions.CXGActionBase> PlayedActionList { get; set; }

        #region Copy
        public bool Copy { get; set; }
        public bool StopContinuing { get; set; }
        #endregion

        public int RandomSeed { get; set; }

        public Game()
        {
        }

        /// <summary>
        /// A fresh Game has null collections, so ValueCopy creates every player, piece, flowerbed
        /// and round description anew.
        /// </summary>
        public Game(Game other)
        {
            other.ValueCopy(this);
        }

        public void ValueCopy(Game gameCopy)
        {
            // Only the target is flagged; the source keeps its own Copy value.
            gameCopy.Copy = true;
            gameCopy.CurrentPlayer = this.CurrentPlayer;
            gameCopy.PlayerGuidsSorted = new List<Guid>(this.PlayerGuidsSorted);
            if (gameCopy.Players == null)
            {
                gameCopy.Players = new Dictionary<Guid, Player>();
            }

            // A player already in the target is updated in place, so references to that Player
            // object stay valid; a missing one is built with the copy constructor. Target entries
            // whose keys are absent from the source are kept.
            foreach (var playerpair in this.Players)
            {
                if (gameCopy.Players.ContainsKey(playerpair.Key))
                {
                    playerpair.Value.ValueCopy(gameCopy.Players[playerpair.Key]);
                }
                else
                {
                    gameCopy.Players[playerpair.Key] = new Player(playerpair.Value);
                }
            }

            gameCopy.GardenPath = new List<int>(this.GardenPath);

            if (gameCopy.RoundDescription == null)
            {
                gameCopy.RoundDescription = new ActiveRoundDescription();
            }
            // The target's own round description receives the values, so its queue and integer
            // array are not shared with the source.
            this.RoundDescription.ValueCopy(gameCopy.RoundDescription);
            gameCopy.GamePhase = this.GamePhase;
            // The generator is assigned rather than rebuilt, unlike the Nursery on the next line,
            // which gets a new copied instance.
            gameCopy.RandGenerator = this.RandGenerator;
            gameCopy.Nursery = new Nursery(this.Nursery);
            if (gameCopy.AllPieces == null)
            {
                gameCopy.AllPieces = new Dictionary<int, Piece>();
            }
            foreach (var pair in this.AllPieces)
            {
                if (gameCopy.AllPieces.ContainsKey(pair.Key))
                {
                    pair.Value.ValueCopy(gameCopy.AllPieces[pair.Key]);
                }
                else
                {
                    gameCopy.AllPieces[pair.Key] = new Piece(pair.Value);
                }
            }
            if (gameCopy.AllFlowerbeds == null)
            {
                gameCopy.AllFlowerbeds = new Dictionary<int, Flowerbed>();
            }
            foreach(var pair in this.AllFlowerbeds)
            {
                if(gameCopy.AllFlowerbeds.ContainsKey(pair.Key))
                {
                    pair.Value.ValueCopy(gameCopy.AllFlowerbeds[pair.Key]);
                }
                else
                {
                    gameCopy.AllFlowerbeds[pair.Key] = new Flowerbed(pair.Value);
                }
            }
            gameCopy.CentralFlowerBed = this.CentralFlowerBed;
            gameCopy.Rambled = this.Rambled;
            gameCopy.Placed = this.Placed;
            gameCopy.PlayerOrder = new List<Guid>(this.PlayerOrder);
            gameCopy.BeehiveTokensAwarded = this.BeehiveTokensAwarded;
            // The list is new, but it holds the same action objects as the source.
            gameCopy.PlayedActionList = new List<Actions.CXGActionBase>(this.PlayedActionList);
            gameCopy.MetaGameInfos = this.MetaGameInfos;
            // TIdPre, TIdPost, NetworkGameInfos, TurnSteps, PlayerOneID, PlayerTwoID,
            // PreviousState, StopContinuing and RandomSeed are not set here, so the target keeps
            // whatever values it already had.
            gameCopy.Id = this.Id;
        }
    }
}
