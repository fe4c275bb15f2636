/*
 * Reads the game's XML description file and turns it into engine state: header and display
 * settings are written to CortexGlobals, cameras and audio zones are appended to global lists, and
 * play areas are built with their containers, sprites, fonts and models. LoadGame owns a single
 * forward-only reader. On each recognised top-level element it passes that reader by reference to
 * a section parser, which reads child elements and their text until the end tag that closes it and
 * then hands the reader back just past that tag. Nested parsers call further parsers the same way,
 * so control follows the element nesting of the file. Each problem a parser detects is posted
 * through CortexError and thrown as an XmlException, and each enclosing catch posts a generic
 * message only when nothing was posted yet before rethrowing, so loading stops at the first error.
 */
using System;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using System.Globalization;
using Cortex3D.Graphics;

namespace Cortex
{
	#region CortexGameLoader
	/// <summary>
	/// Keeps no state of its own: parsed values go into CortexGlobals or into objects returned to
	/// the caller. Calling LoadGame a second time therefore appends a further set of cameras and
	/// audio zones to the global lists and overwrites the header and display settings.
	/// </summary>
	public static class CortexGameLoader
	{
		/// <summary>
		/// Builds the hard-coded logo scene from fixed sizes and the current game width and height,
		/// which must already be set.
		/// </summary>
		private static void AddLogoScene()
		{
			// Add a hard coded scene for the company logo
			CortexPlayArea playArea = new CortexPlayArea();
			playArea.sID = "CompanyLogo";

			// The container is created through the play area, so it already belongs to the scene
			// when the sprite is added to it at the end of the method.
			PlayAreaContainer container = playArea.AddContainer();
			container.sID = "Container1";

			// The logo sprite is built directly from constructor arguments rather than through
			// ParsingSprite, so none of the file-format checks for required fields apply to it.
			CortexSprite sprite = new CortexSprite( "Logo", 
													"NeuronLogo", 
													0, 0, 
													1, 1, 1, 
													550, 175, 
													60, true ); // FPS

			// Centres the logo horizontally and lifts it 10 pixels above the vertical centre; on
			// an 800 by 600 screen that is (400, 290).
			int nCenterX = CortexGlobals.nGameWidth / 2;
			int nCenterY = (CortexGlobals.nGameHeight / 2) - 10;

			// The centre computed above is passed as the instance position, so the logo follows
			// whatever width and height the display section set.
			SpriteInstance inst = 
				sprite.AddInstance( "logo_on_white", nCenterX, nCenterY, 0.0f, 200.0f, 0 ); 

			CortexSound sound = new CortexSound();
			sound.sID = "logo";
			// A frame of -1 marks the sound for the end of the animation rather than a frame
			// number.
			sound.nFrame = -1; // End of Animation - lets catch this

			// The sprite is added last, after its instance has been created on it, so the
			// container receives it fully set up.
			container.AddSprite( sprite );
		}

		/// <summary>
		/// Reads the game file top to bottom and dispatches each known top-level element to its
		/// parser, which consumes the reader up to that element's end tag. Unknown top-level
		/// elements are skipped, but their children are still read and dispatched in turn.
		/// </summary>
		public static void LoadGame()
		{
			XmlTextReader Reader;

			try
			{
				// If the reader cannot be created, a fixed message naming the game file is posted
				// and the same exception is rethrown to the caller; parsing never starts.
				Reader = new XmlTextReader( CortexGlobals.sGameFile );
			}
			catch( Exception err )
			{
				CortexError.Post( " ERROR: Unable to open \"game.mind\" file." );
				throw err;
			}

			XmlNodeType		eNodeType;
			// Holds the lowercased name of the current top-level element; only the dispatch switch
			// below reads it.
			string			sCurrentContainer = "";
            
			// Whitespace nodes are dropped so that each element is followed directly by its text
			// node, which the parsers rely on.
			Reader.WhitespaceHandling = WhitespaceHandling.None;
			// With no resolver, external entities and DTD references in the game file are not
			// fetched.
			Reader.XmlResolver = null;

			try
			{
				// Each Read advances one node. The section parsers called below advance the same
				// reader object, so when one returns, this loop resumes with the node after that
				// section's end tag.
				while( ( Reader.Read() ) ) 
				{ 
					eNodeType = Reader.NodeType; 

                    // Text and end-tag nodes at this level are ignored, and only elements choose a
                    // parser. The root element, whatever its name, falls into the default branch,
                    // which is how its children get reached.
                    if ( eNodeType == XmlNodeType.Element )
                    {
                        // Tag names are matched case-insensitively throughout by lowercasing them.
                        sCurrentContainer = Reader.Name.ToLower();

                        switch( sCurrentContainer )
                        {
                            case "header":
                                // The header parser writes straight into CortexGlobals and returns
                                // nothing, so there is nothing to store here.
                                ParsingHeader( ref Reader );
                                break;

                            case "display":
                                ParsingDisplay( ref Reader );
                                // The logo scene needs the display size to centre itself, so it
                                // must be built only after the display settings are parsed.
                                AddLogoScene();
                                break;

                            case "audiozone":
                                // The zone reaches the global list only after ParsingAudioZone has
                                // passed all its checks; a rejected zone throws before this Add
                                // and is never stored.
                                AudioZone audioZone = ParsingAudioZone( ref Reader );
                                CortexGlobals.AudioZones.Add( audioZone );
                                break;

                            case "camera":
                                // Cameras are appended in the order they appear in the file, and
                                // each is added only once it is complete.
                                CortexCamera camera = ParsingCamera( ref Reader );
                                CortexGlobals.Cameras.Add( camera );
                                break;

                            case "playarea":
                                // Unlike cameras and zones, nothing is stored here: the play area
                                // is built and registered inside ParsingPlayarea.
                                ParsingPlayarea( ref Reader );
                                break;

							default:
								// Skip unused elements
								break;
                        }
                    }
				}
			}
			catch ( Exception err )
			{
				// Detailed errors are posted where they are detected; this generic message is
				// posted only if nothing more specific was posted first.
				if ( !CortexError.bError )
				{
					CortexError.Post( " ERROR: Unknown error loading game file." );
				}

				// The exception is rethrown after the optional generic message, so loading ends
				// here and the caller decides how to report it.
				throw err;
			}
			finally
			{
				// Closed whether the file loaded or not.
				if ( Reader != null ) Reader.Close();
			}
		}

		private static void ParsingHeader( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetCo		= false;
			bool			bSetMaj		= false;
			bool			bSetMin		= false;
			bool			bSetTitle	= false;
			bool			bSetWeb		= false;
			bool			bSetSup		= false;
			bool			bSetDate	= false;

			// The loop ends either on the header end tag or at the end of the file; the second
			// case leaves bFin false and is caught by the first check after the loop.
			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 
 
				// Every parser follows the same pattern: an element only records the current tag,
				// the following text node is routed by that tag, and the matching end tag stops
				// the loop. An element with no text sets nothing, so a required field left empty
				// is reported as missing.
				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					// Only the name is recorded here. Because sTag is also overwritten by end tags
					// below, any text node is routed by the most recent element or end tag seen.
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;

					// The title keeps its case for display; every other header value is lowercased
					// before it is stored.
					if ( sTag != "title" )
					{
						sValue = sValue.ToLower();
					}

					// A field that appears twice simply overwrites its earlier value; the flags
					// only record presence.
					switch( sTag )
					{ 
						case "copyright":
							bSetCo = true;
							break;
						
						case "major":
							// Convert.ToInt32 throws FormatException on text such as "1a". Nothing
							// is posted for that here, so LoadGame posts its generic unknown-error
							// message.
							CortexGlobals.nGameMajorVersion = Convert.ToInt32( sValue );
							bSetMaj = true;
							break;

						case "minor":
							CortexGlobals.nGameMinorVersion = Convert.ToInt32( sValue );
							bSetMin = true;
							break;

						case "title":
							CortexGlobals.sGameName = sValue;
							bSetTitle = true;
							break;

						case "web":
							// Web, support, hint and date strings are stored after lowercasing, so
							// a mixed-case address is kept entirely in lowercase.
							CortexGlobals.sWebsite = sValue;
							bSetWeb = true;
							break;

						case "support":
							CortexGlobals.sSupportSite = sValue;
							bSetSup = true;
							break;

                        // Hints are optional, so there is no flag for them and no check after the
                        // loop.
                        case "hints":
                            CortexGlobals.sHintSite = sValue;
                            break;

						case "date":
							CortexGlobals.sGameCreationDate = sValue;
							bSetDate = true;
							break;

						default: 
							// Text under any tag not listed is treated as corruption, including
							// text placed directly inside the header element, which arrives with
							// sTag still set to "header".
							string sMsg = " ERROR: Game.mind <header> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					// Only the header's own end tag finishes the section; the end tags of its
					// children just update sTag.
					if ( sTag == "header" )
					{
						bFin = true;
					}
				}
			} 

			// Reaching the end of the file before the closing tag means the section was cut short;
			// this is checked before the individual fields so the message points at the structure
			// first.
			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <header> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// Missing fields are reported one at a time in this order, so a header lacking both
			// title and date reports only the title.
			if ( !bSetCo )
			{
				string sMsg = " ERROR: Header - Copyright missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetMaj || !bSetMin )
			{
				string sMsg = " ERROR: Header - Version incomplete or missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetTitle )
			{
				string sMsg = " ERROR: Header - Game title missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetWeb )
			{
				string sMsg = " ERROR: Header - Web site missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetSup )
			{
				string sMsg = " ERROR: Header - Support site missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetDate )
			{
				string sMsg = " ERROR: Header - Creation date missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
		}

		/// <summary>
		/// Reads the display section into CortexGlobals: the full-screen and switchable flags plus
		/// the game width and height, all four required. LoadGame builds the logo scene right after
		/// this returns and relies on width and height being set by then.
		/// </summary>
		private static void ParsingDisplay( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetConfig	= false;
			bool			bSetToggle	= false;
			bool			bSetW		= false;
			bool			bSetH		= false;

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 
 
				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					// Values are lowercased once here, so the ToLower calls in the yes checks
					// below change nothing further, and "YES" or "Yes" count as yes.
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "fullscreen":
							// Anything other than yes, such as "true" or "1", selects windowed
							// mode without raising an error.
							if ( sValue.ToLower() == "yes" )
							{
                                CortexGlobals.bFullscreen = true;
							}
							else
							{
                                CortexGlobals.bFullscreen = false;
							}
							bSetConfig = true;
							break;

						case "switchable":
							if ( sValue.ToLower() == "yes" )
							{
								CortexGlobals.bSwitchable = true;
							}
							else
							{
								CortexGlobals.bSwitchable = false;
							}
							bSetToggle = true;
							break;

						case "width":
							// Width and height must be whole numbers; "800.5" makes
							// Convert.ToInt32 throw FormatException, which reaches LoadGame
							// without a specific message.
							CortexGlobals.nGameWidth = Convert.ToInt32( sValue );
							bSetW = true;
							break;

						case "height":
							CortexGlobals.nGameHeight = Convert.ToInt32( sValue );
							bSetH = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <display> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "display" )
					{
						bFin = true;
					} 
				}
			} 

			// The structure check comes first, so a cut-off display section is reported as
			// corrupted even if some of its fields are also missing.
			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <display> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetConfig )
			{
				string sMsg = " ERROR: Display - Screen configuration missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetToggle )
			{
				string sMsg = " ERROR: Display - Screen toggle information missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// Width and height are checked together, so either one missing gives the same message.
			if ( !bSetW || !bSetH )
			{
				string sMsg = " ERROR: Display - Screen dimesions missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
		}

		/// <summary>
		/// Parses one camera; ID, AI flag, field of view, both clipping planes, position and target
		/// are all required.
		/// </summary>
		private static CortexCamera ParsingCamera( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetAI		= false;
			bool			bSetID		= false;
			bool			bSetFov		= false;
			bool			bSetYon		= false;
			bool			bSetHither	= false;
			bool			bSetPos		= false;
			bool			bSetTarget	= false;

			// The camera is filled in place and returned only after every check passes; LoadGame
			// then appends it to the global camera list.
			CortexCamera camera = new CortexCamera();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();

					// Position and target are handled on the element itself because their values
					// sit in nested x, y and z elements, which ParsingVector3 reads through the
					// matching end tag. Other camera elements fall through here and are handled
					// when their text arrives.
					switch( sTag )
					{
						case "position":
                            try
                            {
                                // When this returns, the reader is already past the closing
                                // position tag. sTag still says "position", but no text node
                                // follows to be routed by it.
                                camera.data.position = ParsingVector3( ref Reader );
                                bSetPos = true;
                            }
                            catch( Exception err )
                            {
                                // Nested parsers post their own messages and set the error flag,
                                // so this only adds a message for failures they did not report.
                                if ( !CortexError.bError  )
                                {
                                    CortexError.Post( " ERROR: Unknown error while parsing <camera>." );
                                }

                                throw err;
                            }
							break;

						case "target":
                            try
                            {
                                // A second target element would overwrite the first, as with every
                                // other camera field.
                                camera.data.target = ParsingVector3( ref Reader );
                                bSetTarget = true;
                            }
                            catch( Exception err )
                            {
                                if ( !CortexError.bError  )
                                {
                                    CortexError.Post( " ERROR: Unknown error while parsing <camera>." );
                                }

                                throw err;
                            }
							break;
					}
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					// Camera text values are all lowercased, including the ID.
					switch( sTag )
					{ 
						case "cameraid":
							camera.data.sID = sValue;
							bSetID = true;
							break;

						case "ai":
							// Because the value was lowercased, "Yes" and "YES" both enable AI;
							// any other text disables it without an error.
							if ( sValue == "yes" )
							{
								camera.data.bAI = true;
							}
							else
							{
								camera.data.bAI = false;
							}
							bSetAI = true;
							break;
	
						case "fov":
							// Floats are parsed with the invariant culture so a decimal point
							// works regardless of the machine's regional settings.
							camera.data.fFov = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetFov = true;
							break;

						case "yonplane":
							// float.Parse throws FormatException on non-numeric text such as
							// "far", which is reported only by the generic message in LoadGame.
							camera.data.fYonPlane = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetYon = true;
							break;

						case "hitherplane":
							camera.data.fHitherPlane = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetHither = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <camera> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "camera" )
					{
						bFin = true;
					} 
				}
			} 

			// The checks run in this order, ID first and target last, and only the first failure
			// is reported.
			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <camera> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
				string sMsg = " ERROR: Camera ID not provided.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetAI )
			{
				string sMsg = " ERROR: Camera AI not specified.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetFov )
			{
				string sMsg = " ERROR: Camera FOV not provided.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetYon )
			{
				string sMsg = " ERROR: Camera Yon clipping plane not provided.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetHither )
			{
				string sMsg = " ERROR: Camera Hither clipping plane not provided.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetPos )
			{
				string sMsg = " ERROR: Camera Postion not provided.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetTarget )
			{
				string sMsg = " ERROR: Camera Target not provided.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			return camera;
		}

		/// <summary>
		/// Reads x, y and z child text into a vector. All three are required, and the reader is
		/// left just past the closing position or target tag.
		/// </summary>
		private static Vector3 ParsingVector3( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetX		= false;
			bool			bSetY		= false;
			bool			bSetZ		= false;
			Vector3			v3			= new Vector3( 0.0f, 0.0f, 0.0f );

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "x":
							// Parsed with the invariant culture, so <x>1.5</x> gives 1.5 on any
							// system locale.
							v3.X = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetX = true;
							break;

						case "y":
							v3.Y = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetY = true;
							break;

						case "z":
							v3.Z = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetZ = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind Vector3 corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					// The vector ends on either a position or a target end tag, so it can only be
					// nested directly inside one of those two elements; any other parent would run
					// on to the next matching tag.
					if ( sTag == "position" || sTag == "target" )
					{
						bFin = true;
					}
				}
			} 

			// Reaching the end of the file inside a vector is reported before the individual
			// components are checked.
			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind Vector3 corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
								 
			// Components are reported in x, y, z order, so a vector with only z given reports the
			// missing X component.
			if ( !bSetX )
			{
				CortexError.Post( " ERROR: Vector3 X component not defined." );
				throw new XmlException( " ERROR: Vector3 X component not defined." );
			}

			if ( !bSetY )
			{
				CortexError.Post( " ERROR: Vector3 Y component not defined." );
                throw new XmlException( " ERROR: Vector3 Y component not defined." );
			}

			if ( !bSetZ )
			{
				CortexError.Post( " ERROR: Vector3 Z component not defined." );
                throw new XmlException( " ERROR: Vector3 Z component not defined." );
			}

			return v3;
		}
        
		/// <summary>
		/// Parses one music zone; a track and at least one area are required, and each area element
		/// adds another entry.
		/// </summary>
		private static AudioZone ParsingAudioZone( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetMusic	= false;
			bool			bSetArea	= false;
			// The zone is built locally and returned only when complete; the caller adds it to the
			// global list.
			AudioZone		audioZone	= new AudioZone();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "track":
							// A second track element replaces the first, since sMusic is simply
							// reassigned.
							audioZone.sMusic = sValue;
							bSetMusic = true;
							break;

						case "area":
							// Each area element appends another entry, so two area elements named
							// a and b yield two areas in file order; both names are lowercased.
							audioZone.sAreas.Add(sValue);
							bSetArea = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <audiozone> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "audiozone" )
					{
						bFin = true;
					}
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <audiozone> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// Both rules are checked only after the end tag is found, so a zone needs its track
			// and one or more areas somewhere before that tag, in any order.
			if ( !bSetMusic )
			{
				string sMsg = " ERROR: Audio Zone sound track not defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetArea )
			{
				string sMsg = " ERROR: Audio Zone must have at least one area defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			
			}

			return audioZone;
		}

		/// <summary>
		/// Parses one play area and its containers; the identifier is required. The play area's
		/// constructor has already added it to the global list.
		/// </summary>
		private static void ParsingPlayarea( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetID		= false;
			// The local play area is passed by reference to ParsingLayer, so each container parsed
			// below is attached to it.
			CortexPlayArea		playarea	= new CortexPlayArea();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();

					// Unlike most parsers here, unknown child elements are rejected at element
					// level, before any of their text is read.
					switch( sTag )
					{ 
						case "playareaid":
							// Already parsed on Text node
						    break;
                            
						// Because this is handled on the element, starthere must have no text:
						// text inside it would be routed to the text switch below, where starthere
						// is not a known tag. If several play areas carry the flag, the last one
						// read wins.
						case "starthere":
							// The "starthere" flag records this play area's index: its constructor
							// has already added it to the global list, so it is the last one there.
							CortexGlobals.nPlayIndex = CortexGlobals.PlayAreas.Count - 1;
							break;

						case "container":
							try
							{
								// ParsingLayer reads through the container end tag and attaches
								// its container to this play area, so nothing is returned here.
								ParsingLayer( ref Reader, ref playarea );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <playarea>." );
								}

								throw err;
							}

							break;

						default: 
							string sMsgB = " ERROR: Game.mind <playarea> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
                            throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "playareaid":
							// The play area ID is stored lowercased.
							playarea.sID = sValue;
							bSetID = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <playarea> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "playarea" )
					{
						bFin = true;
					}
				}
			} 

			// A play area cut off by the end of the file is reported before the identifier check.
			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <playarea> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
				string sMsg = " ERROR: PlayArea - Identifier missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
		}

		/// <summary>
		/// Adds a new container to the play area before parsing, so a container that fails still
		/// stays attached to it.
		/// </summary>
		private static void ParsingLayer( ref XmlTextReader Reader, ref CortexPlayArea PlayArea )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			// Creating the container first ties its lifetime to the play area rather than to this
			// method's success.
			PlayAreaContainer		container	= PlayArea.AddContainer();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();

					// Sprites, fonts and models each hand the reader to their own parser, which
					// returns once past the matching end tag, and the result is then attached to
					// this container.
					switch( sTag )
					{ 
						case "containerid":
							// Already parsed on Text node
							break;

						case "sprite":
							try
							{
								CortexSprite sprite = ParsingSprite( ref Reader );
								// The sprite is attached only after ParsingSprite has run its
								// checks and called Initialize on it.
								container.AddSprite( sprite );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <sprite>." );
								}

								throw err;
							}

							break;

						case "font":
							try
							{
								CortexFont font = ParsingFont( ref Reader );
								// As with sprites, the font is attached only once ParsingFont has
								// finished and initialised it.
								container.AddFont( font );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <font>." );
								}

								throw err;
							}
							break;

						case "model":
							try
							{
								CortexModel model = ParsingModel( ref Reader );
								// Models go straight into the container's Models list rather than
								// through an Add method as sprites and fonts do.
								container.Models.Add( model );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <model>." );
								}

								throw err;
							}

							break;

						default: 
							// Unknown child elements of a container are rejected, even though
							// stray text under them would be ignored.
							string sMsgB = " ERROR: Game.mind <container> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
                            throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "containerid":
							// Container IDs are lowercased and optional: a container with no ID is
							// still accepted, since no flag or check exists for it.
							container.sID = sValue;
							break;

						// Text under unrecognised tags in a container is ignored rather than
						// rejected, unlike in the other sections.
						default: 
							break;
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					// The container ends only on its own end tag; the end tags of nested sprites,
					// fonts and models are consumed by their parsers before control returns here.
					if ( sTag == "container" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <container> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
		}

		/// <summary>
		/// Parses one video entry; only the identifier is read and its case is kept.
		/// </summary>
		private static CortexVideo ParsingVideo( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetID		= false;
			CortexVideo		video		= new CortexVideo();

			if ( video == null )
			{
				string sMsg = " Error: Could not malloc video object.";
				CortexError.Post( sMsg );
				throw new System.OutOfMemoryException( sMsg );
			}
            
			// Follows the same element, text and end-tag pattern as the other parsers, stopping at
			// the video end tag.
			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();

					// Any child element other than videoid is rejected at element level, before
					// its text is read.
					switch( sTag )
					{
                        case "videoid":
                            // Already parsed from Text node
							break;

						default: 
							string sMsg = " ERROR: Game.mind <video> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;

					switch( sTag )
					{ 
						case "videoid":
							video.sID = sValue;
							bSetID = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <video> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "video" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <video> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// The identifier is the only required field, so a video element holding just a videoid
			// is complete.
			if ( !bSetID )
			{
				string sMsg = " ERROR: Video - Identifier missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
            
			return video;
		}

		/// <summary>
		/// Parses one sprite with its sounds, sequences, instances and texture assets; all basic
		/// frame fields are required before Initialize is called.
		/// </summary>
		private static CortexSprite ParsingSprite( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";
			// Keeps the ID as written so that later error messages can name the sprite.
			string			sSpriteID = "";

			#region Sprite Attributes
			bool			bFin			= false;
			bool			bSetID			= false;
			bool			bSetAI			= false;
			bool			bSetFrames		= false;
			bool			bSetFramesAcross= false;
			bool			bSetFramesDown	= false;
			bool			bSetWidth		= false;
			bool			bSetHeight		= false;
			bool			bSetFPS			= false;

            CortexSprite newSprite = new CortexSprite();
			#endregion

			if ( newSprite == null )
			{
				string sMsg = " Error: Could not malloc sprite.";
				CortexError.Post( sMsg );
				throw new System.OutOfMemoryException( sMsg );
			}

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();

					switch( sTag )
					{
						case "spriteid":
						case "ai":
						case "frames":
						case "frameswide":
						case "frameshigh":
						case "framewidth":
						case "frameheight":
						case "fps":
							// Already accounted for in Text node
							break;

						// Sounds, sequences, instances and assets are child elements with their
						// own parsers, each reading through its end tag before control returns
						// here.
						case "sound":

							try
							{
								CortexSound sound = ParsingSound( ref Reader );
								newSprite.AddSound( sound );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <sound>." );
								}

								throw err;
							}

							break;

						case "sequence":
							try
							{
								SpriteSequence sequence = ParsingSequence( ref Reader );
								newSprite.AddSequence( sequence );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <sequence>." );
								}

								throw err;
							}

							break;

						case "instance":
							
							try
							{
								// ParsingInstance assigns InstArray only when the instance
								// contains an array element.
								SpriteInstance inst = ParsingInstance( ref Reader );

								// Is this an instance array?
								if ( inst.InstArray != null )
								{
									int nCount = 0;

									// An instance array expands into nYCount rows of nXCount
									// copies, each placed at a multiple of the deltas. With xcount
									// 3, ycount 2, xdelta 40 and ydelta 30, six instances are made
									// and the last one sits at offset (80, 30).
									for ( int h=0; h<inst.InstArray.nYCount; h++ )
									{
										for ( int w=0; w<inst.InstArray.nXCount; w++ )
										{
											// The position is relative to the grid origin; the
											// copy constructor is handed only the offset, so it
											// decides how the template position is combined with
											// it.
											int nPosX = w * inst.InstArray.nDeltaX;
											int nPosY = h * inst.InstArray.nDeltaY;

											SpriteInstance newInst = 
												new SpriteInstance( inst, nPosX, nPosY, nCount );

											// Copies get the template ID with a one-based suffix
											// appended, so a template "coin" yields "coin1",
											// "coin2" and so on in row-major order, while nCount
											// passed to the constructor stays zero-based.
											newInst.sInstID += (nCount + 1);
											newSprite.AddInstance( newInst );
											nCount++;
										}
									}
								}
								else
								{
									// Nope - normal instance
									newSprite.AddInstance( inst );
								}
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <instance>." );
								}

								throw err;
							}

							break;

						case "asset":
							try
							{
								// ParsingAsset adds the texture to the sprite itself, so there is
								// nothing to attach here; each asset element results in its own
								// AddTexture call.
								ParsingAsset( ref newSprite, ref Reader );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <asset>." );
								}

								throw err;
							}

							break;

						default: 
							string sMsgB = " ERROR: Game.mind <sprite> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
							throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					// Sprite text values keep their case, so the AI flag matches only the exact
					// lowercase "yes".
					sValue = Reader.Value;

					switch( sTag )
					{ 
						case "spriteid":
						    // The sprite ID keeps its case here; IsInstIDUnique compares IDs
						    // ignoring case.
						    newSprite.data.sID = sValue;
						    sSpriteID = sValue;
						    bSetID = true;
						    break;

						case "ai":
						    // Any AI value other than "yes" means no AI; it does not raise an
						    // error.
						    if ( sValue == "yes" )
						    {
						        newSprite.data.bAI = true;
						    }
						    else
						    {
						        newSprite.data.bAI = false;
						    }
						    bSetAI = true;
						    break;
	
						case "frames":
						    // Frame counts, sizes and speed must be whole numbers; "4.0" makes
						    // Convert.ToInt32 throw FormatException.
						    newSprite.data.nFrames = Convert.ToInt32( sValue );
						    bSetFrames = true;
						    break;

						case "frameswide":
						    newSprite.data.nFramesWide = Convert.ToInt32( sValue );
						    bSetFramesAcross = true;
						    break;

						case "frameshigh":
						    newSprite.data.nFramesHigh = Convert.ToInt32( sValue );
						    bSetFramesDown = true;
						    break;

						case "framewidth":
						    newSprite.data.nFrameWidth = Convert.ToInt32( sValue );
						    bSetWidth = true;
						    break;

						case "frameheight":
						    newSprite.data.nFrameHeight = Convert.ToInt32( sValue );
						    bSetHeight = true;
						    break;

						case "fps":
						    newSprite.data.nFramesPerSec = Convert.ToInt32( sValue );
						    bSetFPS = true;
						    break;

						default: 
							string sMsg = " ERROR: Game.mind <sprite> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "sprite" )
					{
						bFin = true;
					} 
				}
			} 

			// The structure check comes first; after it, fields are reported in a fixed order, and
			// every message after the ID check names the sprite.
			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <sprite> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
                string sMsg = " ERROR: Sprite - Identifier missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetAI )
			{
                string sMsg = " ERROR: Sprite \"" + sSpriteID + "\" - Artificial Intelligence not specified.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetFrames )
			{
                string sMsg = " ERROR: Sprite \"" + sSpriteID + "\" - Frame count missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetFramesAcross || !bSetFramesDown )
			{
                string sMsg = " ERROR: Sprite \"" + sSpriteID + "\" - Frames across / down missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetWidth || !bSetHeight )
			{
                string sMsg = " ERROR: Sprite \"" + sSpriteID + "\" - Frame dimensions missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetFPS )
			{
                string sMsg = " ERROR: Sprite \"" + sSpriteID + "\" - Default animation speed missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			// Initialize runs only after every required field has been read, so it always sees
			// complete frame data, and the nested sounds, sequences, instances and textures are
			// already attached by then.
			newSprite.Initialize();
            return newSprite;
		}

		/// <summary>
		/// Parses one font with its instances; ID, AI flag and speed are required.
		/// </summary>
		private static CortexFont ParsingFont( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType;

			#region Font Attributes
			string			sValue		= "";
			string			sTag		= "";
			// Keeps the ID as written so the later error messages can name the font.
			string			sFontID		= string.Empty;
			
			bool			bFin		= false;
			bool			bSetID		= false;
			bool			bSetAI		= false;
            bool            bSetFPS     = false;

			CortexFont		newFont		= new CortexFont();
			#endregion

			if ( newFont == null )
			{
				string sMsg = " Error: Count not malloc font.";
				CortexError.Post( sMsg );
				throw new OutOfMemoryException( sMsg );
			}

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();

					switch( sTag )
					{
                        case "fontid":
						case "ai":
						case "fps":
							// Already accounted for in Text node
							break;

						case "instance":
							try
							{
								// Each font instance is parsed up to its own instance end tag and
								// then added to the font.
								FontInstance inst = ParsingFontInstance( ref Reader );
								newFont.AddInstance( inst );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <font><instance>." );
								}

								throw err;
							}

							break;

						default:
							string sMsgB = " ERROR: Game.mind <font> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
                            throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;

					switch( sTag )
					{ 
						case "fontid":
							// Font values are not lowercased, so the ID keeps its case and the AI
							// flag matches only the exact lowercase "yes".
							newFont.data.sID = sValue;
							sFontID = sValue;
							bSetID = true;
							break;

						case "ai":
							if ( sValue == "yes" )
							{
								newFont.data.bAI = true;
							}
							else
							{
								newFont.data.bAI = false;
							}
							bSetAI = true;
							break;

						case "fps":
							// The speed is required and must be a whole number; non-numeric text
							// throws FormatException.
							newFont.data.nFramesPerSec = Convert.ToInt32( sValue );
							bSetFPS = true;
							break;

						default:
							string sMsg = " ERROR: Game.mind <font> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "font" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <font> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
                string sMsg = " ERROR: Font - Identifier missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetAI )
			{
                string sMsg = " ERROR: Font \"" + sFontID + "\" - Artificial Intelligence not specified.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetFPS )
			{
                string sMsg = " ERROR: Font \"" + sFontID + "\" - Default animation speed missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}
            
			// As with sprites, Initialize is called only after the checks pass and all instances
			// are attached.
			newFont.Initialize();

			return newFont;
		}

		/// <summary>
		/// Parses one model with its sounds and instances; ID, AI flag, speed and asset name are
		/// required.
		/// </summary>
		private static CortexModel ParsingModel( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType;

			#region Model attributes
			string			sValue		= "";
			string			sTag		= "";
			string			sModelID	= "";
			
			bool			bFin		= false;
			bool			bSetID		= false;
			bool			bSetAI		= false;
			bool			bSetFPS		= false;
			bool			bSetAsset	= false;

			CortexModel		newModel	= new CortexModel();
			#endregion

			if ( newModel == null )
			{
				string sMsg = " Error: Count not malloc model.";
				CortexError.Post( sMsg );
				throw new OutOfMemoryException( sMsg );
			}
                
			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )
				{ 		
					sTag = Reader.Name.ToLower();

					switch( sTag )
					{
						case "modelid":
						case "ai":
						case "fps":
						// Here assetid is a direct text field of the model, not a nested asset
						// element as in sprites.
						case "assetid":
							// Already accounted for in Text node
							break;

						case "sound":
							try
							{
								CortexSound sound = ParsingSound( ref Reader );
								// Model sounds go straight into the model's data list, in file
								// order.
								newModel.data.sounds.Add( sound );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <sound>." );
								}

								throw err;
							}

							break;

						case "instance":
							try
							{
								// Model instances use ParseModelInstance, which reads
								// three-dimensional positions and rotations.
								ModelInstance modelInst = ParseModelInstance( ref Reader );
								newModel.data.instances.Add( modelInst );
							}
							catch( Exception err )
							{
								if ( !CortexError.bError )
								{
									CortexError.Post( " ERROR: Unknown error while parsing <instance>." );
								}

								throw err;
							}
							break;

						default: 
							string sMsgB = " ERROR: Game.mind <model> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
                            throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					// Model values keep their case, so the asset name is stored exactly as written
					// and the AI flag needs lowercase "yes".
					sValue = Reader.Value;

					switch( sTag )
					{ 
						case "modelid":
							newModel.data.sID = sValue;
							sModelID = sValue;
							bSetID = true;
							break;

						case "ai":
							if ( sValue == "yes" )
							{
								newModel.data.bAI = true;
							}
							else
							{
								newModel.data.bAI = false;
							}
							bSetAI = true;
							break;

						case "fps":
							newModel.data.nFramesPerSec = Convert.ToInt32( sValue );
							bSetFPS = true;
							break;

						case "assetid":
							newModel.sAsset = sValue;
							bSetAsset = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <model> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "model" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <model> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
                string sMsg = " ERROR: Model - Identifier missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetAI )
			{
                string sMsg = " ERROR: Model \"" + sModelID + "\" - Artificial Intelligence not specified.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetFPS )
			{
                string sMsg = " ERROR: Model \"" + sModelID + "\" - Default animation speed missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			// The asset name is checked last, after ID, AI and speed.
			if ( !bSetAsset )
			{
                string sMsg = " ERROR: Model \"" + sModelID + "\" - asset identifier missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			// Initialize runs only once the asset name and the other required fields are present.
			newModel.Initialize();
			
			return newModel;
		}
        
		private static void ParsingItem( ref XmlTextReader Reader )
		{
		}

		/// <summary>
		/// Reads one texture asset and adds it to the sprite; the asset ID and both offsets are
		/// required.
		/// </summary>
		private static void ParsingAsset( ref CortexSprite newSprite, ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";
			string			sAsset = string.Empty;

			// Offsets are collected locally and passed to AddTexture together with the name once
			// the element is complete.
			int				nXOffset = 0;
			int				nYOffset = 0;

			bool			bFin		= false;
			bool			bSetAssetID = false;
			bool			bSetXOffset = false;
			bool			bSetYOffset = false;

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					// Asset names are lowercased here, unlike a model's asset ID, which keeps its
					// case.
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "assetid":
							sAsset = sValue;
							bSetAssetID = true;
							break;

						case "xoffset":
							// Offsets must be whole numbers; a negative offset such as -8 is
							// accepted by Convert.ToInt32.
							nXOffset = Convert.ToInt32( sValue );
							bSetXOffset = true;
							break;

						case "yoffset":
							nYOffset = Convert.ToInt32( sValue );
							bSetYOffset = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <asset> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg ); 
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "asset" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <asset> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// Only when the ID and both offsets are present does the texture get added below.
			if ( !bSetAssetID )
			{
				string sMsg = " ERROR: Asset ID missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetXOffset || !bSetYOffset )
			{
				string sMsg = " ERROR: Asset offset corrupt or missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// An assetid element whose text is empty never produces a text node, so it fails the
			// ID check above before reaching this point.
			if ( sAsset != string.Empty )
			{
				newSprite.AddTexture( sAsset, nXOffset, nYOffset );
			}
			else
			{
				string sMsg = " ERROR: No asset name has been supplied.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
		}

		/// <summary>
		/// Parses one sound trigger; its ID and frame number are required.
		/// </summary>
		private static CortexSound ParsingSound( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType; 
			string			sValue = "";
			string			sTag = "";

			bool			bFin		= false;
			bool			bSetID		= false;
			bool			bSetFrame	= false;
			// The sound is returned to the caller, which attaches it to a sprite or to a model's
			// sound list.
			CortexSound		sound		= new CortexSound();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "soundid":
							// Sound IDs are stored lowercased.
							sound.sID = sValue;
							bSetID = true;
							break;

						case "frame":
							// Convert.ToInt32 accepts negative numbers, so the file can also give
							// the -1 end-of-animation frame used by the logo scene.
							sound.nFrame = Convert.ToInt32( sValue );
							bSetFrame = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <sound> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg ); 
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "sound" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <sound> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
				string sMsg = " ERROR: Sound ID missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetFrame )
			{
				string sMsg = " ERROR: Sound frame missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			return sound;
		}

		/// <summary>
		/// Parses one animation sequence; direction and style accept only the listed words, and
		/// delay is optional.
		/// </summary>
		private static SpriteSequence ParsingSequence( ref XmlTextReader Reader )
		{
			XmlNodeType			eNodeType; 
			string				sValue = "";
			string				sTag = "";
			// Keeps the ID so later error messages can name the sequence.
			string				sSeqID = "";

			bool				bFin		= false;
			bool				bSetID		= false;
			bool				bSetStart	= false;
			bool				bSetEnd		= false;
			bool				bSetDirect	= false;
			bool				bSetStyle	= false;
			bool				bSetFPS		= false;
			SpriteSequence		sequence	= new SpriteSequence();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "sequenceid":
							// Sequence IDs are lowercased, which matches the lowercased start
							// sequence names read in ParsingInstance.
							sequence.sID = sValue;
							sSeqID = sValue;
							bSetID = true;
							break;

						case "start":
							sequence.nStartFrame = Convert.ToInt32( sValue );
							bSetStart = true;
							break;

						case "end":
							sequence.nEndFrame = Convert.ToInt32( sValue );
							bSetEnd = true;
							break;

						case "direction":
							// The value was lowercased above, so "Forward" matches too; any other
							// word is rejected as a bad directive.
							switch( sValue )
							{
								case "forward":
									// Direction codes are 1 for forward and 2 for reverse; no code
									// 0 is produced here.
									sequence.nAnimDirection = (int)AnimaDirection.forword;
									bSetDirect = true;
									break;

								case "reverse":
									sequence.nAnimDirection = (int)AnimaDirection.reverse;
									bSetDirect = true;
									break;

								default:
									string sMsgC = " ERROR: Game.mind <sequence><direction> corrupted.\r\n Bad directive: \"" + sValue + "\"";
									CortexError.Post( sMsgC );
                                    throw new XmlException( sMsgC );
							} 
							break;

						case "animastyle":
							// The value is lowercased before matching. The file must spell the
							// last style as timed_pinpong; "timed_pingpong" falls to the default
							// and is rejected.
							switch( sValue )
							{
								case "group":
									// Style codes run from 0 to 5 in the order listed; the reader
									// of the sequence depends on these exact numbers.
									sequence.nAnimationStyle = (int)AnimaStyles.group;
									bSetStyle = true;
									break;

								case "repeat":
									sequence.nAnimationStyle = (int)AnimaStyles.repeat;
									bSetStyle = true;
									break;

								case "pingpong":
									sequence.nAnimationStyle = (int)AnimaStyles.pingpong;
									bSetStyle = true;
									break;

								case "playonce":
									sequence.nAnimationStyle = (int)AnimaStyles.playonce;
									bSetStyle = true;
									break;

								case "timed_repeat":
									sequence.nAnimationStyle = (int)AnimaStyles.timed_repeat;
									bSetStyle = true;
									break;

								case "timed_pinpong":
									sequence.nAnimationStyle = (int)AnimaStyles.timed_pingpong;
									bSetStyle = true;
									break;

								default:
									string sMsgD = " ERROR: Game.mind <sequence><animastyle> corrupted.\r\n Bad directive: \"" + sValue + "\"";
									CortexError.Post( sMsgD );
                                    throw new XmlException( sMsgD );
							} 
							break;

						case "delay":
							// Delay is optional; when absent, the sequence keeps whatever value
							// SpriteSequence starts with.
							sequence.nDelay = Convert.ToInt32( sValue );
							break;

						case "fps":
							sequence.nFramesPerSec = Convert.ToInt32( sValue );
							bSetFPS = true;
							break;

						default: 
							string sMsg = " ERROR: Game.mind <sequence> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg ); 
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "sequence" )
					{
						bFin = true;
					} 
				}
			} 

			// Reported in this order: structure, ID, start and end together, FPS, direction, then
			// style. Direction and style values that are present but unknown were already rejected
			// inside the loop.
			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <sequence> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
                string sMsg = " ERROR: Sequence ID missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetStart || !bSetEnd )
			{
                string sMsg = " ERROR: Sequence \"" + sSeqID + "\" <start> or <end> missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetFPS )
			{
                string sMsg = " ERROR: Sequence \"" + sSeqID + "\" FPS not defined.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetDirect )
			{
                string sMsg = " ERROR: Sequence \"" + sSeqID + "\" direction not defined.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetStyle )
			{
                string sMsg = " ERROR: Sequence \"" + sSeqID + "\" animation style not defined.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			return sequence;
		}

		/// <summary>
		/// Parses one sprite instance; ID, visibility, position and depth are required, while
		/// value, health, start sequence, origin and angle are optional.
		/// </summary>
		private static SpriteInstance ParsingInstance( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType;

			#region Sprite Insance Attributes
			string			sValue	= "";
			string			sTag	= "";
			string			sInstID	= "";

			bool			bFin		= false;
			bool			bSetID		= false;
			bool			bSetVis		= false;
			bool			bSetX		= false;
			bool			bSetY		= false;
			bool			bSetDepth	= false;

			// The instance is returned as parsed; ParsingSprite decides whether to add it directly
			// or expand it as an array template.
			SpriteInstance	inst		= new SpriteInstance();
			#endregion
            
			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();	

					// Only the array child is handled at element level; other child elements are
					// checked when their text node arrives, so an unknown empty element passes
					// without error.
					switch( sTag )
					{
						case "array":
							// The array is parsed in place and stored on the instance;
							// ParsingSprite later expands it into copies.
							inst.InstArray = ParsingInstanceArray( ref Reader );
							break;
					}
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "instanceid":
							// Instance IDs are stored lowercased, so the copies made from an array
							// template also carry lowercase names.
							inst.sInstID = sValue;
							sInstID = sValue;
							bSetID = true;
							break;

						case "visible":
							// Visibility must be exactly "yes" or "no"; any other value is
							// rejected.
							if ( sValue == "yes" )
							{
								inst.bVisible = true;
							} 
							else if ( sValue == "no" ) 
							{
								inst.bVisible = false;
							} 
							else
							{
								string sMsg = " ERROR: Game.mind <instance><visible> corrupted.\r\n Bad directive: \"" + sValue + "\"";
								CortexError.Post( sMsg );
                                throw new XmlException( sMsg );
							}

							bSetVis = true;
							break;

						case "value":
						    // Value and health are optional and must be whole numbers when given.
						    inst.nValue = Convert.ToInt32( sValue );
						    break;

						case "health":
						    inst.nHealth = Convert.ToInt32( sValue );
						    break;

						case "startseq":
						    // The start sequence name is lowercased, matching the lowercased
						    // sequence IDs set in ParsingSequence.
						    inst.sSequence = sValue;
						    break;

						case "x":
							// Sprite positions are whole numbers, whereas model instance positions
							// are parsed as floats.
							inst.position.X = Convert.ToInt32( sValue );
							bSetX = true;
							break;

						case "y":
							inst.position.Y = Convert.ToInt32( sValue );
							bSetY = true;
							break;

						case "originx":
							// The origin is optional; each axis not given keeps its starting
							// value.
							inst.origin.X = Convert.ToInt32( sValue );
							break;
	
						case "originy":
							inst.origin.Y = Convert.ToInt32( sValue );
							break;
	
						case "angle":
							// XNA manipulates by radians
							inst.fRadians = MathHelper.ToRadians( ( Convert.ToInt32( sValue ) ) );
							break;

						case "depth":
							// Depth is required and parsed as a float with the invariant culture,
							// so "0.5" reads the same on any locale.
							inst.fSortDepth = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetDepth = true;
							break;

						default: 
							string sMsgB = " ERROR: Game.mind <instance> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
                            throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "instance" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <instance> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// Every message after this check names the instance by its lowercased ID.
			if ( !bSetID )
			{
                string sMsg = " ERROR: Instance ID missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetVis )
			{
				string sMsg = " ERROR: Instance \"" + sInstID + "\" visibility not defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetX || !bSetY )
			{
				string sMsg = " ERROR: Instance \"" + sInstID + "\" coordinates not defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetDepth )
			{
                string sMsg = " ERROR: Instance \"" + sInstID + "\" depth order not defined.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}
		
			return inst;
		}

		/// <summary>
		/// Parses one font instance; colour, alignment, size, text and angle are optional.
		/// </summary>
		private static FontInstance ParsingFontInstance( ref XmlTextReader Reader )
		{
			XmlNodeType		eNodeType;

			#region Font Instance Attributes
			string			sValue	= "";
			string			sTag	= "";
			string			sInstID	= "";

			bool			bFin		= false;
			bool			bSetID		= false;
			bool			bSetVis		= false;
			bool			bSetX		= false;
			bool			bSetY		= false;
			bool			bSetDepth	= false;

			// Colour components start at zero and stay local until the final check decides whether
			// to call SetColor.
			byte			nR = 0;
			byte			nG = 0;
			byte			nB = 0;

			FontInstance	inst		= new FontInstance();
			#endregion

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					// Values are not lowercased up front, so the text string keeps its case;
					// fields that need matching lowercase themselves.
					sValue = Reader.Value;

					switch( sTag )
					{ 
						case "instanceid":
							// The stored ID is lowercased but the copy used in error messages
							// keeps the original case.
							inst.sID = sValue.ToLower();
							sInstID = sValue;
							bSetID = true;
							break;

						case "visible":
							sValue = sValue.ToLower();

							if ( sValue == "yes" )
							{
								inst.bVisible = true;
							} 
							else if ( sValue == "no" ) 
							{
								inst.bVisible = false;
							} 
							else
							{
								string sMsg = " ERROR: Game.mind <instance><visible> corrupted.\r\n Bad directive: \"" + sValue + "\"";
								CortexError.Post( sMsg );
                                throw new XmlException( sMsg );
							}

							bSetVis = true;
							break;

                        case "halign":
                            // An unrecognised alignment value is silently ignored and leaves the
                            // default alignment, unlike visibility which rejects bad values.
                            switch (sValue.ToLower())
                            {
                                case "left":
                                    inst.nHAlign = (int)horzAlign.left;
                                    break;
                                case "center":
                                    inst.nHAlign = (int)horzAlign.center;
                                    break;
                                case "right":
                                    inst.nHAlign = (int)horzAlign.right;
                                    break;
                            }
                            break;

                        case "valign":
                            // Vertical alignment follows the same rule as horizontal: unknown
                            // words are ignored.
                            switch (sValue.ToLower())
                            {
                                case "top":
                                    inst.nVAlign = (int)vertAlign.top;
                                    break;
                                case "center":
                                    inst.nVAlign = (int)vertAlign.center;
                                    break;
                                case "bottom":
                                    inst.nVAlign = (int)vertAlign.bottom;
                                    break;
                            }
                            break;

						case "red":
							// Convert.ToByte throws OverflowException for values outside 0 to 255,
							// which reaches the caller as an unknown parsing error.
							nR = Convert.ToByte( sValue );
							break;

						case "green":
							nG = Convert.ToByte( sValue );
							break;

						case "blue":
							nB = Convert.ToByte( sValue );
							break;

						case "width":
							// Width and height are optional and stored as the instance's maximum
							// width and height.
							inst.nMaxWidth = Convert.ToInt32( sValue );
							break;

						case "height":
							inst.nMaxHeight = Convert.ToInt32( sValue );
							break;

						case "x":
							inst.position.X = Convert.ToInt32( sValue );
							bSetX = true;
							break;

						case "y":
							inst.position.Y = Convert.ToInt32( sValue );
							bSetY = true;
							break;

						case "text":
							// Text is stored exactly as written, including case.
							inst.sText = sValue;
							break;

						case "angle":
							// XNA manipulates by radians
							inst.fRadians = MathHelper.ToRadians( ( Convert.ToInt32( sValue ) ) );
							break;

						case "depth":
							inst.fSortDepth = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetDepth = true;
							break;

						default: 
							string sMsgB = " ERROR: Game.mind <font><instance> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
                            throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "instance" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <font><instance> corrupted.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
                string sMsg = " ERROR: Font Instance ID missing.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			if ( !bSetVis )
			{
				string sMsg = " ERROR: Instance \"" + sInstID + "\" visibility not defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// X and Y are required together; fonts have no Z coordinate.
			if ( !bSetX || !bSetY )
			{
				string sMsg = " ERROR: Instance \"" + sInstID + "\" coordinates not defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetDepth )
			{
                string sMsg = " ERROR: Instance \"" + sInstID + "\" depth order not defined.";
                CortexError.Post( sMsg );
                throw new XmlException( sMsg );
			}

			// An all-zero colour means "not specified", so explicit black (0,0,0) can never be set
			// this way and the instance keeps its default colour.
			if ( nR > 0 || nG > 0 || nB > 0 )
			{
				// User has specified a color change for this instance
				inst.SetColor( nR, nG, nB );
			}

			return inst;
		}

		/// <summary>
		/// Parses one model instance; ID, visibility and all three coordinates are required.
		/// </summary>
		private static ModelInstance ParseModelInstance( ref XmlTextReader Reader )
		{
			XmlNodeType			eNodeType;
			string				sValue		= "";
			string				sTag		= "";
			string				sInstID	= "";

			bool				bFin		= false;
			bool				bSetID		= false;
			bool				bSetVis		= false;
			bool				bSetX		= false;
			bool				bSetY		= false;
			bool				bSetZ		= false;
			
			// Returned to ParsingModel, which adds it to the model's instance list.
			ModelInstance		inst		= new ModelInstance();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					// All values are lowercased before matching, so "YES" counts as visible.
					sValue = sValue.ToLower();

					switch( sTag )
					{ 
						case "instanceid":
							inst.sID = sValue;
							sInstID = sValue;
							bSetID = true;
							break;

						case "visible":
							
							if ( sValue == "yes" )
							{
								inst.bVisible = true;
							} 
							else if ( sValue == "no" ) 
							{
								inst.bVisible = false;
							} 
							else
							{
								string sMsg = " ERROR: Game.mind <model><instance><visible> corrupted.\r\n Bad directive: \"" + sValue + "\"";
								CortexError.Post( sMsg );
                                throw new XmlException( sMsg );
							}

							bSetVis = true;
							break;

						case "value":
						    inst.nValue = Convert.ToInt32( sValue );
						    break;

						case "health":
						    inst.nHealth = Convert.ToInt32( sValue );
						    break;

						case "x":
							// Model coordinates accept fractions such as 12.5, parsed with the
							// invariant culture.
							inst.position.X = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetX = true;
							break;

						case "y":
							inst.position.Y = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetY = true;
							break;

						case "z":
							inst.position.Z = float.Parse( sValue, CultureInfo.InvariantCulture );
							bSetZ = true;
							break;

						case "anglex":
							// Model rotations, unlike sprite and font angles, accept fractional
							// degrees.
							inst.rotation.X = MathHelper.ToRadians( float.Parse( sValue, CultureInfo.InvariantCulture ) );
							break;

						case "angley":
							inst.rotation.Y = MathHelper.ToRadians( float.Parse( sValue, CultureInfo.InvariantCulture ) );
							break;

						case "anglez":
							inst.rotation.Z = MathHelper.ToRadians( float.Parse( sValue, CultureInfo.InvariantCulture ) );
							break;

						default: 
							string sMsgB = " ERROR: Game.mind <model><instance> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsgB );
                            throw new XmlException( sMsgB );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "instance" )
					{
						bFin = true;
					} 
				}
			} 

			if ( !bFin ) 
			{
				string sMsg = " ERROR: Game.mind <model><instance> end tag not found.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetID )
			{
				string sMsg = " ERROR: Instance ID missing.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			if ( !bSetVis )
			{
				string sMsg = " ERROR: Instance \"" + sInstID + "\" visibility not defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}

			// All three axes are required, unlike sprite and font instances, which need only X and
			// Y.
			if ( !bSetX || !bSetY || !bSetZ )
			{
				string sMsg = " ERROR: model Instance \"" + sInstID + "\" coordinates not defined.";
				CortexError.Post( sMsg );
				throw new XmlException( sMsg );
			}
            
			return inst;
		}

		/// <summary>
		/// The array fields are all optional and default to whatever InstanceArray starts with;
		/// there is no check for a missing end tag here, so a truncated file returns a partly
		/// filled array.
		/// </summary>
		private static InstanceArray ParsingInstanceArray( ref XmlTextReader Reader )
		{
			XmlNodeType			eNodeType;
			string				sValue = "";
			string				sTag = "";

			bool				bFin		= false;
			// Each field not given keeps the value InstanceArray starts with.
			InstanceArray		arr = new InstanceArray();

			while( !bFin && Reader.Read() )	
			{ 
				eNodeType = Reader.NodeType; 

				if ( eNodeType == XmlNodeType.Element )      
				{ 					
					sTag = Reader.Name.ToLower();
				} 
				else if ( eNodeType == XmlNodeType.Text ) 
				{ 
					sValue = Reader.Value;
					sValue = sValue.ToLower();

					// Counts and deltas must be whole numbers; a negative delta lays the copies
					// out leftward or upward from the origin.
					switch( sTag )
					{ 
						case "xdelta":
							arr.nDeltaX = Convert.ToInt32( sValue );
							break;

						case "xcount":
							arr.nXCount = Convert.ToInt32( sValue );
							break;

						case "ydelta":
							arr.nDeltaY = Convert.ToInt32( sValue );
							break;

						case "ycount":
							arr.nYCount = Convert.ToInt32( sValue );
							break;

						default: 
							string sMsg = " ERROR: Game.mind <array> corrupted.\r\n Unknown tag: <" + sTag + ">";
							CortexError.Post( sMsg );
                            throw new XmlException( sMsg );
					} 
				} 
				else if ( eNodeType == XmlNodeType.EndElement )
				{
					sTag = Reader.Name.ToLower();

					if ( sTag == "array" )
					{
						bFin = true;
					} 
				}
			} 

			// Returned even if the end tag was never reached; ParsingInstance stores it on the
			// instance.
			return arr;
		}

		/// <summary>
		/// Checks one instance ID against every sprite ID and sprite instance ID in all play areas,
		/// ignoring case, and throws on the first play area that contains a match.
		/// </summary>
		private static bool IsInstIDUnique( string sInstID ) 
		{
			int nFound = 0;
			string sConflict = string.Empty;
			// Both sides are lowercased, so "Coin1" conflicts with an existing "coin1".
			sInstID = sInstID.ToLower();

			// Every play area in the global list is searched, not only the one being parsed.
			for ( int p=0; p<CortexGlobals.PlayAreas.Count; p++ )
			{
				CortexPlayArea playarea = (CortexPlayArea)CortexGlobals.PlayAreas[p];
				// The conflict text and count are reset for each play area, so the message names
				// the last match found in that area.
				sConflict = string.Empty;
				nFound = 0;

				for ( int n=0; n<playarea.Containers.Count; n++ )
				{
					PlayAreaContainer container = playarea.Containers[n];

					// Only sprites are searched here; fonts and models in the same container are
					// not compared.
					for ( int s=0; s<container.Sprites.Count; s++ )
					{
						CortexSprite sprite = container.Sprites[s];

						// Sprite IDs are checked as well as instance IDs, so an instance may not
						// share a name with any sprite.
						if ( sprite.data.sID.ToLower() == sInstID )
						{
							sConflict = "Sprite ID : " + sprite.data.sID;
							nFound++;
						}

						for ( int i=0; i<sprite.data.instances.Count; i++ )
						{
							SpriteInstance inst = sprite.data.instances[i];

							if ( inst.sInstID.ToLower() == sInstID )
							{
								sConflict = "Instance ID : " + inst.sInstID;
								nFound++;
							}
						}
					}
				}

				// The method never returns false: a conflict throws here, and otherwise the result
				// is true.
				if ( nFound > 0 )
				{
					string sMsg = " ERROR: Conflicting Sprite Instance ID - \r\n Instance ID : \"" + sInstID + "\"" + 
						"Conflicts with \r\n " + sConflict;
					CortexError.Post( sMsg );
					throw new XmlException( sMsg );
				}
			}

			// Looks through every play area to check for duplicate Sprite
			// Instance ID's.  This is necessary since audio only occurs for
			// spriteInstances.  If the instanceID is not unique, then the game
			// will encounter problems invoking the proper sound.

            return true;
		}
	}
	#endregion
}
