/*
 * Plays the nursery refill in a timed chain. It removes as many pieces from the path preview as
 * there are new ids and waits half the GUI movement duration. Then it refills the nursery with the
 * new ids and adds the same count back to the preview. Drag and drop is blocked from the start of
 * the delayed step until just before the promise resolves. Only exceptions thrown before the delay
 * are caught by Execute's try; ones inside the delayed callbacks are not.
 */
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using Promises;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Commands
{
    public class DisplayRefillNurseryCommand : ICommand 
    {
        public DisplayRefillNurseryCommand(List<Coordinate> newPieceCoordinates, List<int> newPieceIds, bool ramble)
        {
            NewPieceCoordinates = newPieceCoordinates;
            NewPieceIds = newPieceIds;
            Ramble = ramble;
        }

        private List<Coordinate> NewPieceCoordinates { get; set; }
        private List<int> NewPieceIds { get; set; }
        private bool Ramble { get; set; }

        public Promise<Exception> Execute()
        {
            Deferred<Exception> def = new Deferred<Exception>();
            try
            {
                DoExecute(def);
            }
            catch (Exception e)
            {
                def.Reject(e);
            }
            return def.Promise();
        }

        private void DoExecute(Deferred<Exception> def)
        {
            GameInfoManager.Instance.RemovePiecesFromPathPreview(NewPieceIds.Count);
            // The delay is half of GUIMovementDuration, e.g. a duration of 1 gives 0.5 before the
            // nursery changes.
            Run.After(ParameterHolder.Instance.GUIMovementDuration * .5f, () =>
                {
                    MainGameScreenManager.Instance.BlockDragDrop = true;
                    // Nursery data is reloaded from the current game before Refill animates the
                    // new ids.
                    NurseryManager.Instance.UpdateData(GameHolder.Instance.GetCurrentGameData().Data.Nursery);
                    NurseryManager.Instance.Refill(NewPieceIds, Ramble)
                        .Done(() =>
                            {
                                GameInfoManager.Instance.AddPiecesToPathPreview(NewPieceIds.Count)
                                    .Done(() =>
                                        {
                                            // Unblocking and resolving happen only at the end of
                                            // the chain; if any step never completes, drag and
                                            // drop stays blocked and the promise stays pending.
                                            MainGameScreenManager.Instance.BlockDragDrop = false;
                                            def.Resolve();
                                        });
                            });
                });
        }

        public string MessageAsString()
        {
            return string.Empty;
        }
    }
}
