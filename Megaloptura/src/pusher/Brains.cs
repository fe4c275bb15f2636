/*
 * Drives every pusher sprite instance through a state machine: Update calls the instance's
 * currState delegate, and each state replaces that delegate and sets bNewState when it hands over.
 * Initialize gathers the sound banks by ID, gives each instance its own PushData and starts it
 * parked. ProcessMessage turns game events (firing, bug hits, lost lives, crippling, power-ups,
 * cleared waves) into forced state changes, mostly on the pusher at GameGuts.nActivePusher. Shared
 * data lives in GameGuts (start Y, active indices, power-up and wave flags). When instance 7
 * updates, the brain publishes every pusher's Y to GameGuts.fPusherY for the shadow brain and
 * shifts its fire flags.
 */
using Cortex;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Megaloptura;

namespace pusher
{
	//conditions
	public enum PusherLengths
	{
		None, Length1, Length2, Length3, Length4, Length5, Length6, Length7, Length8
	};

	public class Brains : CortexBrain
	{
		/// <summary>
		/// Upward step per update while pushing with no speed power-up; pushing lowers Y.
		/// </summary>
		private const float fMoveAmt = 20.0f;
		/// <summary>
		/// Y distance of one length step: the push limit is start minus 80 times nPusherLength, so
		/// a start of 600 with length 2 gives a limit of 440.
		/// </summary>
		private const int nLengthOfPhase = 80;
		/// <summary>
		/// Step per update back toward the start during a pulse back with no speed power-up.
		/// </summary>
		private const int nMovementAmt = 5;
		/// <summary>
		/// Cap on nPusherLength, so the furthest push limit is 400 past the start.
		/// </summary>
		private const int nMaxPhases = 5;
		
		/// <summary>
		/// Each bank stays null unless Initialize finds a sound with the matching sID.
		/// </summary>
		SoundBank PusherSoundBank = null;
		SoundBank RetractorSoundBank = null;
		SoundBank ParkingSoundBank = null;
		SoundBank CrippledSoundBank = null;
		SoundBank CrippledPusherSoundBank = null;
		SoundBank Gun_FireSoundBank = null;
		SoundBank PusherHitSoundBank = null;

		/// <summary>
		/// bFire is set by a "firing" message and cleared after instance 7 updates; bPrevFire keeps
		/// the previous cycle's value, so both being true means firing arrived in two cycles in a
		/// row.
		/// </summary>
		bool bFire = false;
		bool bPrevFire = false;

		/// <summary>
		/// Shared by all instances and recomputed by State_Pushing and State_CrippledPushing before
		/// each use.
		/// </summary>
		float fPushLimit = 0;

		/// <summary>
		/// Instance 0's Y becomes the common start position used by every state for every pusher.
		/// </summary>
		public override void Initialize(ref SpriteData data)
		{
			//initialize the bFire flag
			this.bFire = false;
			this.bPrevFire = false;

			//store the pusher y
			GameGuts.fPusherStartPos = data.instances[0].position.Y;
            
			//copy over the spirte sounds
			for (int i = 0; i < data.sounds.Count; i++)
			{
				// IDs must match exactly; if two sounds share an ID, the later one wins.
				if (data.sounds[i].sID == "pusherpushing")
				{
					this.PusherSoundBank = data.sounds[i].CortexSoundBank;
				}
				else if (data.sounds[i].sID == "pusherretracting")
				{
					this.RetractorSoundBank = data.sounds[i].CortexSoundBank;
				}
				else if (data.sounds[i].sID == "pusherparking")
				{
					this.ParkingSoundBank = data.sounds[i].CortexSoundBank;
				}
				else if (data.sounds[i].sID == "crippledpusher")
				{
					this.CrippledSoundBank = data.sounds[i].CortexSoundBank;
				}
				else if (data.sounds[i].sID == "crippledpusherpushing")
				{
					this.CrippledPusherSoundBank = data.sounds[i].CortexSoundBank;
				}
				else if (data.sounds[i].sID == "gun_fire")
				{
					this.Gun_FireSoundBank = data.sounds[i].CortexSoundBank;
				}
				else if (data.sounds[i].sID == "pusherhit")
				{
					this.PusherHitSoundBank = data.sounds[i].CortexSoundBank;
				}
			}
			
			// Every instance starts parked with its own PushData and a length of 0.
			for (int i = 0; i < data.instances.Count; i++)
			{
				PushData newData = new PushData();

				data.instances[i].extra = newData;
				data.instances[i].currState = new AtomataState<SpriteData, SpriteInstance>(State_Parked);
				data.instances[0].bNewState = true;

				((PushData)data.instances[i].extra).nPusherLength = 0;
			}
		}

		/// <summary>
		/// Dispatches on the exact text of sParamA; most branches act on the instance at
		/// GameGuts.nActivePusher rather than on the instance passed in.
		/// </summary>
		public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
		{
			if (currMessage.sParamA == "firing")
			{
				this.bFire = true;
			}
			else if (currMessage.sParamA == "We hit a bug")
			{
				((PushData)data.instances[GameGuts.nActivePusher].extra).PlayPusherHitSound(ref this.PusherHitSoundBank);

				// A crippled pusher that hits a bug goes back through the crippled retract so it
				// keeps its crippled frame; any other pusher retracts normally with frame 0.
				if (data.instances[GameGuts.nActivePusher].currState == State_CrippledPushing)
				{
					data.instances[GameGuts.nActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledRetracting);
					data.instances[GameGuts.nActivePusher].bNewState = true;
				}
				else
				{
					((PushData)data.instances[GameGuts.nActivePusher].extra).PlayRetractorSound(ref RetractorSoundBank);

					data.instances[GameGuts.nActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					data.instances[GameGuts.nActivePusher].bNewState = true;
					data.instances[GameGuts.nActivePusher].nFrame = 0;
				}
			}
			else if (currMessage.sParamA == "Player has lost a life")
			{	
				// A parked pusher is left alone, so no retract sound plays for it.
				if (data.instances[GameGuts.nActivePusher].currState != State_Parked)
				{
					((PushData)data.instances[GameGuts.nActivePusher].extra).PlayRetractorSound(ref RetractorSoundBank);

					data.instances[GameGuts.nActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					data.instances[GameGuts.nActivePusher].bNewState = true;
					data.instances[GameGuts.nActivePusher].nFrame = 0;
				}
			}
			else if (currMessage.sParamA == "Player has been crippled")
			{
				((PushData)data.instances[GameGuts.nActivePusher].extra).PlayCrippledPusherSound(ref CrippledSoundBank);
				// Global flag, cleared again in State_Parked or State_CrippledTimeUp.
				GameGuts.bCrippledPusher = true;

				data.instances[GameGuts.nActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledSetup);
				data.instances[GameGuts.nActivePusher].bNewState = true;
			}
			else if (currMessage.sParamA == "We hit a power up")
			{
				// With DoublePusher, the active pusher retracts and the second active pusher
				// becomes a slave that copies its Y and frame.
				if (GameGuts.nCurrentPowerUp == 
					GameGuts.PowerUpType.DoublePusher)
				{
					data.instances[GameGuts.nActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					data.instances[GameGuts.nSecondActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_Slave);
					data.instances[GameGuts.nSecondActivePusher].bNewState = true;
				}
				else
				{
					((PushData)data.instances[GameGuts.nActivePusher].extra).PlayRetractorSound(ref RetractorSoundBank);

					data.instances[GameGuts.nActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					data.instances[GameGuts.nActivePusher].bNewState = true;
				}
				
				data.instances[GameGuts.nActivePusher].nFrame = 0;
			}
			else if (currMessage.sParamA == "We have guns")
			{
				// Ignored while the active pusher is recoiling back from a shot, so a repeated
				// message does not interrupt the gun cycle.
				if (data.instances[GameGuts.nActivePusher].currState != State_GunsReturning)
				{
					data.instances[GameGuts.nActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsRetracting);
					data.instances[GameGuts.nActivePusher].bNewState = true;
					data.instances[GameGuts.nActivePusher].nFrame = 3;

					// Every instance shows the gun frame; parked non-active pushers go straight to
					// GunsParked, and the rest, the active one included, retract first.
					for (int i = 0; i < data.instances.Count; i++)
					{
						data.instances[i].nFrame = 3;

						if (i != GameGuts.nActivePusher && data.instances[i].position.Y == GameGuts.fPusherStartPos)
						{
							data.instances[i].currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsParked);
						}
						else
						{
							data.instances[i].currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsRetracting);
						}
					}
				}
			}
            else if (currMessage.sParamA == "All bugs are dead")
            {
                //reset the crippled timers
                for (int i = 0; i < data.instances.Count; i++)
                {
                    // A cleared wave ends any crippled countdown on every instance.
                    if (((PushData)data.instances[i].extra).nCrippledTimer != 0)
                    {
                       ((PushData)data.instances[i].extra).nCrippledTimer = 0;
                    }
                }
            }
		}

		/// <summary>
		/// Nothing moves while the menu is open.
		/// </summary>
		public override void Update(ref SpriteData data, ref SpriteInstance instance)
		{
			if (CortexGlobals.bMenuActive)
				return;

			instance.currState(ref data, ref instance);

			// Instance 7 acts as the end-of-cycle hook, so this indexing needs at least eight
			// instances.
			if (data.instances[7] == instance)
			{
				for (int i = 0; i < data.instances.Count; i++)
				{
					// Read back by the pusher_shadow brain at the same indices.
					GameGuts.fPusherY[i] = data.instances[i].position.Y;
				}

				// Shifting here makes the next cycle see this cycle's fire as bPrevFire.
				this.bPrevFire = this.bFire;
				this.bFire = false;
			}
		}

		public void State_Parked(ref SpriteData data, ref SpriteInstance instance)
		{
			instance.nFrame = 0;

			//in case the other pushers are pushed up
			if (instance.position.Y > GameGuts.fPusherStartPos)
			{
				// A pusher left past the start (for example by gun recoil) drifts back 1 per
				// update.
				instance.position.Y -= 1.0f;
			}

			//wait for boolean
			if (GameGuts.bWaitState || GameGuts.bNukeExploding == true)
			{
				// While waiting or during a nuke, a parked pusher neither updates power-ups nor
				// starts a push.
				return;
			}

			// The end of a wave or a life drops any power-up and the crippled flag.
			if (GameGuts.bWaveComplete || GameGuts.bPlayerLost == true)
			{
				if (GameGuts.bCrippledPusher == true)
				{
					GameGuts.bCrippledPusher = false;
				}
				GameGuts.nPowerUpTimer = 0;
				GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.None;
			}
			else
			{
				// A timed-out power-up is dropped, except Crippler; the crippled flag is cleared
				// only when this instance's crippled timer is 0.
				if (GameGuts.nPowerUpTimer <= 0 &&
					GameGuts.nCurrentPowerUp != GameGuts.PowerUpType.Crippler)
				{
					GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.None;
					if (((PushData)instance.extra).nCrippledTimer == 0 &&
						GameGuts.bCrippledPusher == true)
					{
						GameGuts.bCrippledPusher = false;
					}
				}
			}

			// Only the active pusher shows frame 1 and can start a push, and a single cycle of
			// fire is enough to start it.
			if (data.instances[GameGuts.nActivePusher] == instance)
			{
				instance.nFrame = 1;
				if (bFire == true)
				{
					//play push sound
					((PushData)instance.extra).PlayPusherSound(ref PusherSoundBank);

					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Pushing);

					//set the nexts
					instance.bNewState = true;

					//set length
					((PushData)instance.extra).nPusherLength = 1;
				}
			}
		}

		/// <summary>
		/// Moves toward the push limit while fire is held: 10 per update with SlowedDown, 40 with
		/// SpeedUp, otherwise 20. The wave-complete and player-lost check is reached only without a
		/// speed power-up. With a start of 600, length 1 gives a limit of 520, reached in 4 updates
		/// at 20.
		/// </summary>
		public void State_Pushing(ref SpriteData data, ref SpriteInstance instance)
		{
			int nActivePusher = GameGuts.nActivePusher;
			
			if (GameGuts.bWaitState || GameGuts.bNukeExploding == true)
			{
				return;
			}

			//get push limit
			fPushLimit = GameGuts.fPusherStartPos - 
				nLengthOfPhase * ((PushData)instance.extra).nPusherLength; 

			if (data.instances[nActivePusher] == instance)
			{
				// Releasing fire at any point retracts the pusher.
				if (bFire == true && bPrevFire == true)
				{
					//update the y
					if (instance.position.Y > fPushLimit)
					{
						if (GameGuts.nCurrentPowerUp == 
							GameGuts.PowerUpType.SlowedDown)
						{
							instance.position.Y -= 10.0f;
							return;
						}
						if (GameGuts.nCurrentPowerUp ==
							GameGuts.PowerUpType.SpeedUp)
						{
							instance.position.Y -= 40.0f;
							return;
						}
						else if (GameGuts.bWaveComplete || GameGuts.bPlayerLost == true)
						{
							instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
							instance.bNewState = true;
							return;
						}
						else
						{
							instance.position.Y -= fMoveAmt;
							return;
						}
					}
					else
					{
						// At the limit, the pusher pulses back and the next push goes one phase
						// further, up to nMaxPhases.
						instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_PulseBack);
						instance.bNewState = true;
						
						((PushData)instance.extra).nPusherLength++;
						if (((PushData)instance.extra).nPusherLength > nMaxPhases)
						{
							((PushData)instance.extra).nPusherLength = nMaxPhases;
						}
					}
				}
				else
				{
					//retract it
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					instance.bNewState = true;
					instance.nFrame = 0;
				}
			}
			else
			{
				// A pusher that is no longer the active one falls back to retracting.
				if (instance.currState != State_Parked)
				{
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					instance.bNewState = true;
				}

				instance.nFrame = 0;
			}
		}

		/// <summary>
		/// Moves back toward start minus 80 times (length minus 2), so each cycle goes forward two
		/// phases and back one. With a start of 600: the first push reaches 520, length becomes 2
		/// and the pusher returns to 600. The next push reaches 440, length becomes 3 and it
		/// returns to 520. At the cap of 5 it cycles between 200 and 360.
		/// </summary>
		public void State_PulseBack(ref SpriteData data, ref SpriteInstance instance)
		{
			int nActivePusher = GameGuts.nActivePusher;
			float fPushBackLimit = GameGuts.fPusherStartPos - 
				nLengthOfPhase * (((PushData)instance.extra).nPusherLength - 2); 

			if (data.instances[nActivePusher] == instance)
			{
				if (bFire == true && bPrevFire == true)
				{
					//update the y
					if (instance.position.Y < fPushBackLimit)
					{
						if (GameGuts.nCurrentPowerUp ==
							GameGuts.PowerUpType.SlowedDown)
						{
							// Return speeds: 2 with SlowedDown, 10 with SpeedUp, otherwise
							// nMovementAmt.
							instance.position.Y += 2.0f;
							return;
						}
						if (GameGuts.nCurrentPowerUp ==
							GameGuts.PowerUpType.SpeedUp)
						{
							instance.position.Y += 10.0f;
							return;
						}
						instance.position.Y += nMovementAmt;
					}
					else
					{
						// Each new forward pulse replays the push sound.
						instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Pushing);
						instance.bNewState = true;
						((PushData)instance.extra).PlayPusherSound(ref PusherSoundBank);
					}
				}
				else
				{
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					instance.bNewState = true;
					instance.nFrame = 0;
				}
			}
			else
			{
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
				instance.bNewState = true;
				instance.nFrame = 0;
			}
		}

		/// <summary>
		/// The retract sound is started on the first update after the change. Y moves 5 per update
		/// without clamping, so an overshoot past the start is walked back by State_Parked.
		/// </summary>
		public void State_Retracting(ref SpriteData data, ref SpriteInstance instance)
		{
			if (instance.bNewState == true)
			{
				//play sound
				((PushData)instance.extra).PlayRetractorSound(ref RetractorSoundBank);
			}

			//update the y
			if (instance.position.Y < GameGuts.fPusherStartPos)
			{
				instance.position.Y += 5.0f;
			}
			else
			{
				((PushData)instance.extra).StopRetractorSound();
				((PushData)instance.extra).PlayParkingSound(ref ParkingSoundBank);

				// Parking resets the length, so the next push starts at phase 1 again.
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Parked);
				instance.bNewState = true;
				((PushData)instance.extra).nPusherLength = 0;
			}
		}

		public void State_CrippledSetup(ref SpriteData data, ref SpriteInstance instance)
		{
			// Frame 2 is the crippled look; the timer counts 1800 updates down across the crippled
			// states.
			instance.nFrame = 2;
			((PushData)instance.extra).nCrippledTimer = 1800;
			instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledRetracting);
			instance.bNewState = true;
		}

		/// <summary>
		/// Counts the crippled timer down on every update while moving back to the start.
		/// </summary>
		public void State_CrippledRetracting(ref SpriteData data, ref SpriteInstance instance)
		{
			((PushData)instance.extra).nCrippledTimer--;

			// On a lost life or a cleared wave, this block also sets bPlayerLost while moving. It
			// does not return, so the common step below runs in the same update too.
			if (GameGuts.bPlayerLost == true || GameGuts.bWaveComplete == true)
			{
				((PushData)instance.extra).PlayRetractorSound(ref RetractorSoundBank);

				if (instance.position.Y < GameGuts.fPusherStartPos)
				{
					instance.position.Y += 5.0f;
					GameGuts.bPlayerLost = true;
				}	
				else
				{
					((PushData)instance.extra).nCrippledTimer = 0;
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledParked);
					instance.bNewState = true;
				}
			}

			//update the y
			((PushData)instance.extra).PlayRetractorSound(ref RetractorSoundBank);

			if (instance.position.Y < GameGuts.fPusherStartPos)
			{
				instance.position.Y += 5.0f;
			}
			else
			{
				((PushData)instance.extra).StopRetractorSound();
				((PushData)instance.extra).PlayParkingSound(ref ParkingSoundBank);

				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledParked);
				instance.bNewState = true;
				((PushData)instance.extra).nPusherLength = 0;
			}
		}

		/// <summary>
		/// The timer keeps counting down even during the wait state, which only blocks transitions.
		/// </summary>
		public void State_CrippledParked(ref SpriteData data, ref SpriteInstance instance)
		{
			((PushData)instance.extra).nCrippledTimer--;

			//wait for boolean
			if (GameGuts.bWaitState == true)
			{
				return;
			}

			if (GameGuts.bPlayerLost == true || GameGuts.bWaveComplete == true)
			{
				((PushData)instance.extra).nCrippledTimer = 0;
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledTimeUp);
				instance.bNewState = true;
			}

			// Once the timer runs out, the pusher leaves the crippled states through
			// State_CrippledTimeUp.
			if (((PushData)instance.extra).nCrippledTimer <= 0)
			{
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledTimeUp);
				instance.bNewState = true;
				return;
			}

			// As when parked normally, only the active pusher can start a push, and one cycle of
			// fire is enough.
			if (data.instances[GameGuts.nActivePusher] == instance)
			{
				instance.nFrame = 2;
				if (bFire == true)
				{
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledPushing);
					instance.bNewState = true;

					//set length
					((PushData)instance.extra).nPusherLength = 1;
				}
			}
		}

		public void State_CrippledTimeUp(ref SpriteData data, ref SpriteInstance instance)
		{
			instance.nFrame = 0;

			// Returns to normal parking and allows another Crippler power-up to spawn.
			instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Parked);
			instance.bNewState = true;

			GameGuts.bCrippledPusher = false;
			GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.Crippler] = false;
		}

		/// <summary>
		/// Plays the crippled push sound and counts the timer down on every update. A crippled push
		/// never pulses back: its length stays 1, so it goes 80 past the start and then retracts.
		/// </summary>
		public void State_CrippledPushing(ref SpriteData data, ref SpriteInstance instance)
		{
			((PushData)instance.extra).PlayCrippledPusherPushingSound(ref CrippledPusherSoundBank);
			((PushData)instance.extra).nCrippledTimer--;

			int nActivePusher = GameGuts.nActivePusher;
			
			//wait for boolean
			if (GameGuts.bWaitState == true)
			{
				return;
			}

			if (GameGuts.bPlayerLost == true || GameGuts.bWaveComplete == true)
			{
				((PushData)instance.extra).nCrippledTimer = 0;
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledRetracting);
				instance.bNewState = true;
			}

			//get push limit
			fPushLimit = GameGuts.fPusherStartPos - 
				nLengthOfPhase * ((PushData)instance.extra).nPusherLength; 

			if (data.instances[nActivePusher] == instance)
			{
				if (bFire == true && bPrevFire == true)
				{
					//update the y
					if (instance.position.Y > fPushLimit)
					{
						if (GameGuts.nCurrentPowerUp ==
							GameGuts.PowerUpType.SlowedDown)
						{
							instance.position.Y -= 10.0f;
							return;
						}
						if (GameGuts.nCurrentPowerUp ==
							GameGuts.PowerUpType.SpeedUp)
						{
							instance.position.Y -= 40.0f;
							return;
						}
						instance.position.Y -= fMoveAmt;
					}
					else
					{
						instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledRetracting);
						instance.bNewState = true;
					}
				}
				else
				{
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledRetracting);
					instance.bNewState = true;
					instance.nFrame = 2;
				}
			}
			else
			{
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CrippledRetracting);
				instance.bNewState = true;
				instance.nFrame = 2;
			}
		}

		/// <summary>
		/// Only the current second active pusher copies the active pusher's Y and frame, and only
		/// while DoublePusher is current and nSecondActivePusher is not -1.
		/// </summary>
		public void State_Slave(ref SpriteData data, ref SpriteInstance instance)
		{
			if (GameGuts.nSecondActivePusher != -1 && 
				GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher)
			{
				if (data.instances[GameGuts.nSecondActivePusher] == instance)
				{
					// On its first update, if the active pusher is already parked, the slave skips
					// copying and consumes bNewState.
					if (instance.bNewState == true && 
						data.instances[GameGuts.nActivePusher].currState == State_Parked)
					{
						instance.bNewState = false;
						return;
					}

					instance.position.Y = 
						data.instances[GameGuts.nActivePusher].position.Y;
					instance.nFrame = data.instances[GameGuts.nActivePusher].nFrame;
				}
				else
				{
					// If the second index has moved to another instance, this one retracts and the
					// new second pusher is put into the slave state.
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
					instance.bNewState = true;
					instance.nFrame = 0;

					data.instances[GameGuts.nSecondActivePusher].currState = new AtomataState<SpriteData, SpriteInstance>(State_Slave);
					data.instances[GameGuts.nSecondActivePusher].bNewState = true;
				}
			}
			else
			{
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Retracting);
				instance.bNewState = true;
				instance.nFrame = 0;
			}
		}

		public void State_GunsRetracting(ref SpriteData data, ref SpriteInstance instance)
		{
			// Frame 3 is the gun frame. Clearing bNewState here limits the retract sound to one
			// play.
			instance.nFrame = 3;
			if (instance.bNewState == true)
			{
				((PushData)instance.extra).PlayRetractorSound(ref RetractorSoundBank);
				instance.bNewState = false;
			}

			//update the y
			if (instance.position.Y < GameGuts.fPusherStartPos)
			{
				instance.position.Y += 5.0f;
			}
			else
			{
				((PushData)instance.extra).StopRetractorSound();
				((PushData)instance.extra).PlayParkingSound(ref ParkingSoundBank);

				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsParked);
				instance.bNewState = true;
				((PushData)instance.extra).nPusherLength = 0;
			}
		}

		public void State_GunsParked(ref SpriteData data, ref SpriteInstance instance)
		{
			instance.nFrame = 3;

			// Any of these ends the gun mode, including a different power-up replacing Guns.
			if (GameGuts.bPlayerLost == true || 
			    GameGuts.bWaveComplete == true ||
			    GameGuts.nPowerUpTimer <= 0 ||
			    GameGuts.nCurrentPowerUp != GameGuts.PowerUpType.Guns)
			{
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsTimeUp);
				instance.bNewState = true;
				return;
			}

			if (data.instances[GameGuts.nActivePusher] == instance)
			{
				// Only the active pusher shows frame 4 and can fire.
				instance.nFrame = 4;
				if (bFire == true)
				{
					instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsFiring);
					instance.bNewState = true;
				}
			}
		}

		public void State_GunsFiring(ref SpriteData data, ref SpriteInstance instance)
		{
			int nActivePusher = GameGuts.nActivePusher;

			if (GameGuts.bWaveComplete == true || 
				GameGuts.bPlayerLost == true || 
				GameGuts.nCurrentPowerUp != GameGuts.PowerUpType.Guns)
			{
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsReturning);
				instance.bNewState = true;
				return;
			}

			// A shot needs Y to equal the start exactly; GunsReturning sets it exactly on arrival.
			if (instance.position.Y == GameGuts.fPusherStartPos)
			{
				Gun_FireSoundBank.PlayCue("Gun_Fire");

				// The 60 recoil sets the rate of fire: GunsReturning climbs back 1 per update, so
				// about 60 updates pass between shots.
				instance.position.Y += 60.0f;
				// Tells the bullets sprite the shooter's index and the recoiled position.
				CortexPostOffice.SendMail("bullets", "pusher", (int)MessageType.Command, 0, "We're firing", null, nActivePusher, 0, instance.position.X, instance.position.Y);
			}

			// Always leaves through GunsReturning, whether or not a shot was fired.
			instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsReturning);
			instance.bNewState = true;
		}

		public void State_GunsReturning(ref SpriteData data, ref SpriteInstance instance)
		{
			instance.nFrame = 3;
			instance.position.Y -= 1.0f;

			if (instance.position.Y <= GameGuts.fPusherStartPos)
			{
				instance.position.Y = GameGuts.fPusherStartPos;
				instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_GunsParked);
				instance.bNewState = true;
				instance.nFrame = 3;
			}
		}

		public void State_GunsTimeUp(ref SpriteData data, ref SpriteInstance instance)
		{
			instance.nFrame = 0;

			// Clears the current power-up only while it is still Guns, so a newer power-up is
			// kept.
			if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.Guns)
			{
				GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.None;
			}

			// The Guns flag is cleared, whichever power-up is current now.
			GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.Guns] = false;
			instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Parked);
			instance.bNewState = true;
		}

	}
}
