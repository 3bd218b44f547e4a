/*
 * Builds a Player with a new Statistics object; passing Guid.Empty as the id makes it generate a
 * fresh Guid instead, so a created player never gets an empty id.
 */
using System;
using garvoVo.Logic.CXG.Model;

namespace garvoVo.Logic.CXG.Controller
{
    public static class PlayerController
    {
        public static Player CreatePlayer(string PlayerName, Guid playerID)
        {
            if (playerID.Equals(Guid.Empty))
            {
                playerID = Guid.NewGuid();
            }
            
            return new Player()
            {
                Id = playerID,
                Name = PlayerName,
                Stats = new Statistics()
            };
        }
    }
}
