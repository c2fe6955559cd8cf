/*
 * Plays a particle effect, and for most categories a coin sound, when an item is worn. Eye, lip
 * and face effects are loaded as prefabs under the role's head bone and shifted by fixed local
 * offsets; hair and nail effects use particle systems set in the inspector. Two instance slots let
 * the left and right eye effects exist together, and each slot destroys its previous instance
 * before making a new one.
 */
using UnityEngine;
using ZenmeNia;

namespace Game.Makeup
{
	public class MakeupEffectControl : MonoBehaviour {
		[SerializeField]
		private ParticleSystem _makeupEyeParticle;
		[SerializeField]
		private ParticleSystem _makeupLipParticle;
		[SerializeField]
		private ParticleSystem _paintingParticle;
		[SerializeField]
		private ParticleSystem _hairParticle;
		[SerializeField]
		private ParticleSystem _fingerParticle;

        private GameObject _particleObj;
        private GameObject _secondParticleObj;

        /// <summary>
        /// Offsets are added to the spawned effect's local position under the head bone; the eye
        /// pair differs only in z.
        /// </summary>
        private Vector3 _faceOffset = new Vector3(-0.060f, 0.085f, 0f);        
        private Vector3 _lipOffset = new Vector3(-0.028f, 0.100f, 0f);      

        private Vector3 _LeftEyeOffset = new Vector3(-0.077f, 0.083f, 0.03f);
        private Vector3 _RightEyeOffset = new Vector3(-0.077f, 0.083f, -0.03f);

        /// <summary>
        /// Eyelash and Eyeshadow both use the lip particle, once per eye; categories without a case
        /// play nothing.
        /// </summary>
        public void PlayEffect (GameMakeupCategory category, TallenorRoleEntity role) {
			switch (category) {
				case GameMakeupCategory.Eyelash:
				case GameMakeupCategory.Eyeshadow:
                    PlayOnTarget(role, "particle/particle_lip", _LeftEyeOffset);
                    PlayOnTarget2(role, "particle/particle_lip", _RightEyeOffset);
                    break;
				case GameMakeupCategory.Lipstick:
                    PlayOnTarget(role, "particle/particle_lip", _lipOffset);
                    break;
				case GameMakeupCategory.Painting:
                    PlayOnTarget(role, "particle/particle_face", _faceOffset);
                    break;
				case GameMakeupCategory.Hair:
                    _hairParticle.Play ();
                    TallenorAudio.PlaySound ("open_coins");
					break;
				case GameMakeupCategory.NailShape:
				case GameMakeupCategory.NailColor:
				case GameMakeupCategory.NailSticker:
                    _fingerParticle.Play ();
                    break;
				default:
				break;
			}
        }

        /// <summary>
        /// Only this first slot plays the sound, so a two-eye effect plays it once.
        /// </summary>
        private void PlayOnTarget(TallenorRoleEntity role, string path, Vector3 offset)
        {
            Transform head = role.Body.GetBone(TallenorRoleBoneID.Head).transform;
            if (_particleObj != null)
            {
                Destroy(_particleObj);
            }
            _particleObj = TallenorLoad.Instantiate(path, head, TallenorLoad.TransStayOption.Non);
            _particleObj.transform.localPosition += offset;
            TallenorAudio.PlaySound ("open_coins");
		}
        private void PlayOnTarget2(TallenorRoleEntity role, string path, Vector3 offset)
        {
            Transform head = role.Body.GetBone(TallenorRoleBoneID.Head).transform;
            if (_secondParticleObj != null)
            {
                Destroy(_secondParticleObj);
            }
            _secondParticleObj = TallenorLoad.Instantiate(path, head, TallenorLoad.TransStayOption.Non);
            _secondParticleObj.transform.localPosition += offset;
        }
    }
}
