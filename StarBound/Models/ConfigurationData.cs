/*
 * Defines a plain data model for a player configuration: StarboundConfigPlayer is the root, and
 * its nested objects and lists hold key bindings, version numbers and a few grouped settings. None
 * of the types has a constructor or any logic, so every reference-typed property starts as null
 * and every bool or int starts as false or 0 until something assigns it. Bindings has one list per
 * action, and each list holds entries of a small class named after that action. Every one of those
 * entry classes has the same three properties: mods, type and value. They differ only in whether
 * mods is a list of object or a list of string.
 */
using System.Collections.Generic;

namespace StarBound.Models
{
    #region CLASS

    /// <summary>
    /// CameraShift is the first of the per-action entry classes. Each class is separate even though
    /// the shapes match, so changing one action's shape leaves the others alone.
    /// </summary>
    public class CameraShift
    {
        /// <summary>
        /// mods is typed as a list of object, so its elements carry no type here. Code that reads
        /// them has to check or cast each element, and it must allow for the list itself being
        /// null.
        /// </summary>
        public List<object> mods { get; set; }

        /// <summary>
        /// type and value are unchecked strings, and null or empty values are accepted as they are.
        /// How the pair is read is up to whatever consumes the binding.
        /// </summary>
        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// ChatBegin has the same shape as CameraShift, and so do all the following chat entries.
    /// Bindings refers to each one by its own name.
    /// </summary>
    public class ChatBegin
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class ChatBeginCommand
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class ChatNextLine
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class ChatPageDown
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class ChatPageUp
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class ChatPreviousLine
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class ChatSendLine
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class ChatStop
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class CinematicNext
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class CinematicSkip
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteAnnoyed
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// EmoteBlabbering declares mods as a list of string rather than a list of object. Most of the
    /// emote entries follow it. EmoteAnnoyed, EmoteHappy, EmoteNeutral and EmoteSad keep the object
    /// form.
    /// </summary>
    public class EmoteBlabbering
    {
        /// <summary>
        /// Because this list is typed as string, any non-string element cannot be stored here,
        /// unlike the object lists of the other entries.
        /// </summary>
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteBlink
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteEat
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// EmoteHappy sits among the string-typed emotes but keeps mods as a list of object, so code
    /// that handles emotes cannot assume one element type.
    /// </summary>
    public class EmoteHappy
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteLaugh
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// EmoteNeutral is another emote entry whose mods stays a list of object.
    /// </summary>
    public class EmoteNeutral
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteOh
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteOooh
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteSad
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteShouting
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteSleep
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EmoteWink
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// EssentialBar1 to EssentialBar4 are four identical classes. Bindings gives each slot its own
    /// list.
    /// </summary>
    public class EssentialBar1
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EssentialBar2
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EssentialBar3
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class EssentialBar4
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// GuiClose and GuiShifting share the common entry shape, with mods as a list of object.
    /// </summary>
    public class GuiClose
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class GuiShifting
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// InterfaceBar1 to InterfaceBar6 have their own classes. InterfaceBar7 to InterfaceBar10 in
    /// Bindings are plain lists of object with no entry class.
    /// </summary>
    public class InterfaceBar1
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceBar2
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceBar3
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceBar4
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceBar5
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceBar6
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// InterfaceChangeBarGroup has the same three-property shape as the bar entries next to it.
    /// </summary>
    public class InterfaceChangeBarGroup
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceCodex
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceCrafting
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// Bindings exposes this type through a property named InterfaceDeselectHands, with a trailing
    /// s. The property name and the class name do not match.
    /// </summary>
    public class InterfaceDeselectHand
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceEscapeMenu
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// InterfaceHideHud is the only Interface entry whose mods is a list of string.
    /// </summary>
    public class InterfaceHideHud
    {
        public List<string> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceInventory
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceQuest
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceReload
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceRepeatCommand
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class InterfaceToggleFullscreen
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// KeybindingCancel and KeybindingClear have the common shape, with mods as a list of object.
    /// </summary>
    public class KeybindingCancel
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class KeybindingClear
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// The Player entries all keep mods as a list of object.
    /// </summary>
    public class PlayerDown
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class PlayerDropItem
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class PlayerInteract
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class PlayerJump
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class PlayerLeft
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class PlayerRight
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class PlayerShifting
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// PlayerTechAction1 is the only tech action with its own class. PlayerTechAction2 and
    /// PlayerTechAction3 in Bindings are untyped lists.
    /// </summary>
    public class PlayerTechAction1
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    public class PlayerUp
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// Bindings exposes this type through a property named ShowLabels, so the property name has an
    /// s that the class name lacks.
    /// </summary>
    public class ShowLabel
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// TitleBack is the last entry class, with the same shape as the rest.
    /// </summary>
    public class TitleBack
    {
        public List<object> mods { get; set; }

        public string type { get; set; }

        public string value { get; set; }
    }

    /// <summary>
    /// Each property is a list, so one action can hold several entries or none. A null list and an
    /// empty list are different states, and readers must handle both. A lookup by action name has
    /// to use the property names, because some of them differ from their element types.
    /// </summary>
    public class Bindings
    {
        /// <summary>
        /// CameraShift here is a property that shares its name with its element type. Inside this
        /// class, the bare name refers to the property.
        /// </summary>
        public List<CameraShift> CameraShift { get; set; }

        public List<ChatBegin> ChatBegin { get; set; }

        public List<ChatBeginCommand> ChatBeginCommand { get; set; }

        public List<ChatNextLine> ChatNextLine { get; set; }

        public List<ChatPageDown> ChatPageDown { get; set; }

        public List<ChatPageUp> ChatPageUp { get; set; }

        public List<ChatPreviousLine> ChatPreviousLine { get; set; }

        public List<ChatSendLine> ChatSendLine { get; set; }

        public List<ChatStop> ChatStop { get; set; }

        public List<CinematicNext> CinematicNext { get; set; }

        public List<CinematicSkip> CinematicSkip { get; set; }

        public List<EmoteAnnoyed> EmoteAnnoyed { get; set; }

        public List<EmoteBlabbering> EmoteBlabbering { get; set; }

        public List<EmoteBlink> EmoteBlink { get; set; }

        public List<EmoteEat> EmoteEat { get; set; }

        public List<EmoteHappy> EmoteHappy { get; set; }

        public List<EmoteLaugh> EmoteLaugh { get; set; }

        public List<EmoteNeutral> EmoteNeutral { get; set; }

        public List<EmoteOh> EmoteOh { get; set; }

        public List<EmoteOooh> EmoteOooh { get; set; }

        public List<EmoteSad> EmoteSad { get; set; }

        public List<EmoteShouting> EmoteShouting { get; set; }

        public List<EmoteSleep> EmoteSleep { get; set; }

        public List<EmoteWink> EmoteWink { get; set; }

        public List<EssentialBar1> EssentialBar1 { get; set; }

        public List<EssentialBar2> EssentialBar2 { get; set; }

        public List<EssentialBar3> EssentialBar3 { get; set; }

        public List<EssentialBar4> EssentialBar4 { get; set; }

        public List<GuiClose> GuiClose { get; set; }

        public List<GuiShifting> GuiShifting { get; set; }

        public List<InterfaceBar1> InterfaceBar1 { get; set; }

        /// <summary>
        /// InterfaceBar10 is placed between InterfaceBar1 and InterfaceBar2, which is how the names
        /// sort as strings. Its elements are object, so none of the typed entry properties are
        /// available on them.
        /// </summary>
        public List<object> InterfaceBar10 { get; set; }

        public List<InterfaceBar2> InterfaceBar2 { get; set; }

        public List<InterfaceBar3> InterfaceBar3 { get; set; }

        public List<InterfaceBar4> InterfaceBar4 { get; set; }

        public List<InterfaceBar5> InterfaceBar5 { get; set; }

        public List<InterfaceBar6> InterfaceBar6 { get; set; }

        /// <summary>
        /// InterfaceBar7 to InterfaceBar9 are also untyped lists, unlike bars 1 to 6.
        /// </summary>
        public List<object> InterfaceBar7 { get; set; }

        public List<object> InterfaceBar8 { get; set; }

        public List<object> InterfaceBar9 { get; set; }

        public List<InterfaceChangeBarGroup> InterfaceChangeBarGroup { get; set; }

        public List<InterfaceCodex> InterfaceCodex { get; set; }

        public List<InterfaceCrafting> InterfaceCrafting { get; set; }

        /// <summary>
        /// The property name ends in Hands while the element type is InterfaceDeselectHand. Keep
        /// the property name as it is when renaming either one.
        /// </summary>
        public List<InterfaceDeselectHand> InterfaceDeselectHands { get; set; }

        public List<InterfaceEscapeMenu> InterfaceEscapeMenu { get; set; }

        public List<InterfaceHideHud> InterfaceHideHud { get; set; }

        public List<InterfaceInventory> InterfaceInventory { get; set; }

        public List<InterfaceQuest> InterfaceQuest { get; set; }

        public List<InterfaceReload> InterfaceReload { get; set; }

        public List<InterfaceRepeatCommand> InterfaceRepeatCommand { get; set; }

        public List<InterfaceToggleFullscreen> InterfaceToggleFullscreen { get; set; }

        public List<KeybindingCancel> KeybindingCancel { get; set; }

        public List<KeybindingClear> KeybindingClear { get; set; }

        public List<PlayerDown> PlayerDown { get; set; }

        public List<PlayerDropItem> PlayerDropItem { get; set; }

        public List<PlayerInteract> PlayerInteract { get; set; }

        public List<PlayerJump> PlayerJump { get; set; }

        public List<PlayerLeft> PlayerLeft { get; set; }

        public List<PlayerRight> PlayerRight { get; set; }

        public List<PlayerShifting> PlayerShifting { get; set; }

        public List<PlayerTechAction1> PlayerTechAction1 { get; set; }

        /// <summary>
        /// PlayerTechAction2 and PlayerTechAction3 hold object elements, while PlayerTechAction1
        /// holds typed entries.
        /// </summary>
        public List<object> PlayerTechAction2 { get; set; }

        public List<object> PlayerTechAction3 { get; set; }

        public List<PlayerUp> PlayerUp { get; set; }

        /// <summary>
        /// The ShowLabels property holds ShowLabel entries.
        /// </summary>
        public List<ShowLabel> ShowLabels { get; set; }

        public List<TitleBack> TitleBack { get; set; }
    }

    /// <summary>
    /// ConfigurationVersion holds two ints, basic and client. Both read 0 when never set, so a 0
    /// cannot be told apart from a missing version.
    /// </summary>
    public class ConfigurationVersion
    {
        public int basic { get; set; }

        public int client { get; set; }
    }

    /// <summary>
    /// Crafting wraps a single bool in its own object. Reading crafting.filterHaveMaterials on a
    /// root whose crafting is null throws a NullReferenceException.
    /// </summary>
    public class Crafting
    {
        public bool filterHaveMaterials { get; set; }
    }

    /// <summary>
    /// Inventory wraps the pickupToActionBar flag in the same way, with the same null risk on the
    /// parent property.
    /// </summary>
    public class Inventory
    {
        public bool pickupToActionBar { get; set; }
    }

    /// <summary>
    /// ServerUsers declares no members, so an instance can only show that the object is present. No
    /// contents can be held in it.
    /// </summary>
    public class ServerUsers
    {
    }

    /// <summary>
    /// Title groups three strings. A null title means none of the three values can be read.
    /// </summary>
    public class Title
    {
        public string multiPlayerAccount { get; set; }

        public string multiPlayerAddress { get; set; }

        /// <summary>
        /// The port is kept as a string here, while gameServerPort on the root is an int. Nothing
        /// parses it or checks its range.
        /// </summary>
        public string multiPlayerPort { get; set; }
    }
    #endregion

    #region MAIN
    /// <summary>
    /// StarboundConfigPlayer is the root that ties the grouped classes together. Its bool flags
    /// default to false and its numbers to 0, so an unassigned setting reads the same as an
    /// explicit false or 0.
    /// </summary>
    public class StarboundConfigPlayer
    {
        public bool allowAdminCommands { get; set; }

        public bool allowAdminCommandsFromAnyone { get; set; }

        public bool allowAnonymousConnections { get; set; }

        public bool allowAssetsMismatch { get; set; }

        public bool anonymousConnectionsAreAdmin { get; set; }

        /// <summary>
        /// audioChannelSeparation is a list of int with no length or range enforced.
        /// </summary>
        public List<int> audioChannelSeparation { get; set; }

        /// <summary>
        /// bannedIPs and bannedUuids hold object elements. Each element must be checked before it
        /// is used as an address or an id string.
        /// </summary>
        public List<object> bannedIPs { get; set; }

        public List<object> bannedUuids { get; set; }

        /// <summary>
        /// bindings holds the per-action lists described on Bindings. Check it for null before
        /// reaching into any of its lists.
        /// </summary>
        public Bindings bindings { get; set; }

        public bool borderless { get; set; }

        public bool checkAssetsDigest { get; set; }

        public bool clearPlayerFiles { get; set; }

        public bool clearUniverseFiles { get; set; }

        public bool clientIPJoinable { get; set; }

        public bool clientP2PJoinable { get; set; }

        /// <summary>
        /// configurationVersion is the nested pair of basic and client ints.
        /// </summary>
        public ConfigurationVersion configurationVersion { get; set; }

        public Crafting crafting { get; set; }

        public bool fullscreen { get; set; }

        /// <summary>
        /// fullscreenResolution is a list of int. Nothing here requires exactly two items or
        /// positive values, and the same holds for windowedResolution.
        /// </summary>
        public List<int> fullscreenResolution { get; set; }

        /// <summary>
        /// gameServerBind has the same name and type as the property on DefaultConfiguration, so
        /// the two can be copied across directly.
        /// </summary>
        public string gameServerBind { get; set; }

        /// <summary>
        /// gameServerPort is an int with no range check. Values outside 0 to 65535 are stored as
        /// they are.
        /// </summary>
        public int gameServerPort { get; set; }

        public bool interactiveHighlight { get; set; }

        public Inventory inventory { get; set; }

        public bool limitTextureAtlasSize { get; set; }

        public int maxPlayers { get; set; }

        public int maxTeamSize { get; set; }

        public bool maximized { get; set; }

        public bool monochromeLighting { get; set; }

        /// <summary>
        /// musicVol and sfxVol are ints with no bounds applied here.
        /// </summary>
        public int musicVol { get; set; }

        /// <summary>
        /// playerBackupFileCount is an int count. A value of 0 or a negative value is not rejected.
        /// </summary>
        public int playerBackupFileCount { get; set; }

        /// <summary>
        /// queryServerBind and rconServerBind also appear on DefaultConfiguration under the same
        /// names.
        /// </summary>
        public string queryServerBind { get; set; }

        public string rconServerBind { get; set; }

        public bool safeScripts { get; set; }

        /// <summary>
        /// scriptInstructionLimit, scriptInstructionMeasureInterval and scriptRecursionLimit are
        /// plain ints. Their units and limits are not enforced by this model.
        /// </summary>
        public int scriptInstructionLimit { get; set; }

        public int scriptInstructionMeasureInterval { get; set; }

        public bool scriptProfilingEnabled { get; set; }

        public int scriptRecursionLimit { get; set; }

        /// <summary>
        /// serverFidelity is a free string rather than an enum, so any text is kept.
        /// </summary>
        public string serverFidelity { get; set; }

        public string serverName { get; set; }

        /// <summary>
        /// serverUsers is an instance of the empty ServerUsers class.
        /// </summary>
        public ServerUsers serverUsers { get; set; }

        public int sfxVol { get; set; }

        public bool speechBubbles { get; set; }

        public Title title { get; set; }

        public bool tutorialMessages { get; set; }

        public bool vsync { get; set; }

        /// <summary>
        /// windowedResolution is another list of int with no fixed length.
        /// </summary>
        public List<int> windowedResolution { get; set; }

        /// <summary>
        /// zoomLevel is an int with no range check, and it reads 0 when unset.
        /// </summary>
        public int zoomLevel { get; set; }

    }
    #endregion
}
