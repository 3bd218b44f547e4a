/*
 * Serializable record of a player's Guid id, name and image URL.
 */
using System;

namespace garvoVo.BaseLogic.Social
{
    [Serializable]
    public class PlayerIdNamePic
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
    }
}
