using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;

/// <summary>
/// Computer players of the rules library by AI level: level 0 plays random legal moves
/// (CXGTestAI), levels 1 and up search the turn (CXGTreeSearchAI) with the weights row
/// level - 1 of the embedded parameter table.
/// </summary>
public class AIHolder : AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>
{
    protected override IAIObject<ICXGAI, Game> CreateAI(int level)
    {
        if (level == 0)
            return new AIObject(new CXGTestAI());
        return new AIObject(new CXGTreeSearchAI(true, 10, 1000, "garvoVo.Logic.CXG.AI.aiParams.csv", level - 1));
    }

    private class AIObject : IAIObject<ICXGAI, Game>
    {
        public AIObject(ICXGAI ai)
        {
            AI = ai;
        }

        public ICXGAI AI { get; private set; }
    }
}
