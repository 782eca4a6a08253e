/*
 * Indexes two inspector lists of EffectConfig by id_ on Awake, one for normal playback and one for
 * fast playback. Lookups by skill id go to whichever map the fast flag picks.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossSkillEffectFactory : MonoBehaviour
{
		public string bossSkillName;
		
		public EffectConfig[] effects = new EffectConfig[1];
		public EffectConfig[] fastEffects = new EffectConfig[1];
		
		
		private Dictionary<int, EffectConfig> effectMap = new Dictionary<int, EffectConfig> ();
		private Dictionary<int, EffectConfig> fastEffectMap = new Dictionary<int, EffectConfig> ();
		
	
		public void Awake()
		{
			foreach (EffectConfig e in effects) {
				effectMap [e.id_] = e;
			}
			
			foreach (EffectConfig e in fastEffects) {
				fastEffectMap [e.id_] = e;
			}
		}
		
		
		public EffectConfig GetSkillEffect (int skillId, bool isFast)
		{
				var effectMapDemo = isFast ? fastEffectMap : effectMap;
				
				Debug.Log(bossSkillName + "skill id " + skillId);
				// An id missing from the chosen map yields null; the other map is not consulted.
				if (!effectMapDemo.ContainsKey (skillId)) {
						return null;
				}
			
				return effectMapDemo [skillId];
		}
}
