/*
 * Serializable holder of six string fields, one for each master configuration area, such as
 * languages, categories, currency conversions and budgets.
 */
using System;

namespace MeldeRix.Engine
{
    [Serializable]
    public class MasterConfigUpdates
    {
        public string LanguageEnums { get; set; }
        public string TestExperts { get; set; }
        public string CategoryEnums { get; set; }
        public string CurrencyConversions { get; set; }
        public string EmailBudgets { get; set; }
        public string QuestionBudgets { get; set; }
    }
}
