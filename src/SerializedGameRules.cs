/*
 * Save form of game rules: the score, the difficulty level and the short type name of the rules
 * class.
 */
using System;
namespace MustEatBrains
{
    public class SerializableGameRuleState
    {
        public int Score;
        public int DifficultyLevel;
    }
    public class SerializedGameRules
    {
        public SerializedGameRules(SerializableGameRuleState state, Type gameRulesType)
        {
            State = state;
            TypeName = gameRulesType.Name;
        }
        /// <summary>
        /// Leaves State and TypeName null.
        /// </summary>
        public SerializedGameRules()
        {
        }

        public SerializableGameRuleState State { get; set; }
        public string TypeName { get; set; }
    }
}
