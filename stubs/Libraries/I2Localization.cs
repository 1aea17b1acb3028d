// Stand-in for I2 Localization (I2.Loc): the terms come from the resource "I2Languages", a JSON object
// of term and text.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        public static string GetTranslation(string Term)
        {
            terms ??= JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("I2Languages").text);
            return terms.TryGetValue(Term, out var text) ? text : Term;
        }
    }
}
