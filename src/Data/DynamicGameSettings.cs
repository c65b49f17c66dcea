/*
 * Holds game settings read from an XML node and reports its lastRequiredGameVersion attribute,
 * falling back to "0.0.0" when no node is set or the attribute is missing.
 */
using UnityEngine;
using Data.XML;
using Common.Debugging;

namespace Data
{
    public class DynamicGameSettings
    {
        private XMLNode gameSettingXml;

        public DynamicGameSettings()
        {
        }

        public virtual void Initialize(MonoBehaviour gameEngine)
        {
        }

        public string LastRequiredVersion
        {
            get
            {
                string lastRequired = "0.0.0";

                if (gameSettingXml != null && gameSettingXml.ContainsKey("@lastRequiredGameVersion"))
                {
                    lastRequired = gameSettingXml.GetValue("@lastRequiredGameVersion");
                }

                return lastRequired;
            }
        }
    }
}
