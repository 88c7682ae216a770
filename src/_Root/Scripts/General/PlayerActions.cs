// Shaped as the class that Unity's Input System generates from the game's PlayerActions.inputactions asset
// (the asset itself is not in the repository): the asset's JSON, one struct per action map, one property per action.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public partial class @PlayerActions : IInputActionCollection2, IDisposable
{
    /// <summary>
    /// The one asset that holds every map and action. All interface members delegate to it, the
    /// struct views read actions cached from it, and Dispose destroys it.
    /// </summary>
    public InputActionAsset asset { get; }

    /// <summary>
    /// Each call parses a fresh asset from the JSON, so instances never share enabled state,
    /// devices or binding masks; the finder relies on this to give each user its own actions. Any
    /// map or action name below that is missing from the JSON throws here, at construction, rather
    /// than on first use.
    /// </summary>
    public @PlayerActions()
    {
        // The JSON holds seven maps (Hero, AdvancedUIActions, Cinematic, MapNavigation,
        // CharacterSelectionMenu, DebriefPanel, AdminUIAction) and two control schemes. Each
        // binding's groups field names its scheme, Keyboard&Mouse or Gamepad. Composite parent
        // bindings (WASD, Arrows) have empty groups, while their parts carry the scheme. The ids
        // are fixed in the text, so every instance gets the same action ids, which lets the finder
        // look actions up by id across instances. Action names repeat across maps (Move, Cancel,
        // Up, Down, ValidateSelection), so name lookups must be qualified by map.
        asset = InputActionAsset.FromJson(@"{
    ""name"": ""PlayerActions"",
    ""maps"": [
        {
            ""name"": ""Hero"",
            ""id"": ""2b2fc17c-b2bd-5328-bd21-33ca3ffc4de4"",
            ""actions"": [
                {
                    ""name"": ""Take"",
                    ""type"": ""Button"",
                    ""id"": ""6fed460a-3367-5b95-a7d0-bbb26940bc98"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Move"",
                    ""type"": ""Value"",
                    ""id"": ""98c0878a-5df1-5584-8d25-d9b312ac8ccd"",
                    ""expectedControlType"": ""Vector2"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": true
                },
                {
                    ""name"": ""TargetAbsolute"",
                    ""type"": ""Value"",
                    ""id"": ""91c3dd32-7bb4-50f3-a87b-8079a02c4b8e"",
                    ""expectedControlType"": ""Vector2"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": true
                },
                {
                    ""name"": ""TargetDelta"",
                    ""type"": ""Value"",
                    ""id"": ""9ae05744-0735-5307-acf0-d1dc3abdc306"",
                    ""expectedControlType"": ""Vector2"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": true
                },
                {
                    ""name"": ""Shoot"",
                    ""type"": ""Button"",
                    ""id"": ""b191860e-54dd-5dd0-bc86-d3a621bc1eec"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Reload"",
                    ""type"": ""Button"",
                    ""id"": ""8159a3ad-d1ae-5a77-8e6a-59fd0a761f94"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Power"",
                    ""type"": ""Button"",
                    ""id"": ""68a1a776-5fea-5dc1-9f4b-6f5672d89b96"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Dash"",
                    ""type"": ""Button"",
                    ""id"": ""26209ac7-dbd6-5f51-b3c4-4fa98f7771ae"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                }
            ],
            ""bindings"": [
                {
                    ""name"": """",
                    ""id"": ""af125b1e-c721-50f5-bd29-6ff0d0704efd"",
                    ""path"": ""<Keyboard>/e"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Take"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""acb033d8-86eb-5342-a3ca-60898ef92e13"",
                    ""path"": ""<Gamepad>/buttonSouth"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Take"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""WASD"",
                    ""id"": ""b67d52e9-916f-5e08-8065-ed2a4a6e59bd"",
                    ""path"": ""2DVector"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Move"",
                    ""isComposite"": true,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""up"",
                    ""id"": ""a296126b-2e8e-50eb-9c80-ed9f618061d8"",
                    ""path"": ""<Keyboard>/w"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""down"",
                    ""id"": ""ae0f6923-9f69-50db-9328-3d72d496543e"",
                    ""path"": ""<Keyboard>/s"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""left"",
                    ""id"": ""a10b55f4-3d36-591e-9b9e-e33df711a12c"",
                    ""path"": ""<Keyboard>/a"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""right"",
                    ""id"": ""8db40831-35f1-57ca-bea8-5c1c876406ac"",
                    ""path"": ""<Keyboard>/d"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": """",
                    ""id"": ""b38cde24-2c7a-56f3-abb2-27b42e17c3cf"",
                    ""path"": ""<Gamepad>/leftStick"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""70b50ebc-e86c-532b-aca5-23d49a4847eb"",
                    ""path"": ""<Mouse>/position"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""TargetAbsolute"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""8cea36d9-9364-5d39-b538-e2517923169f"",
                    ""path"": ""<Gamepad>/rightStick"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""TargetDelta"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""425a11b5-67ea-59a6-a022-d843cafa0496"",
                    ""path"": ""<Mouse>/leftButton"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Shoot"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""f4b66d95-bb86-5448-bcbd-6fd6856aa014"",
                    ""path"": ""<Gamepad>/rightTrigger"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Shoot"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""6fcf8f47-5279-5440-9db2-4438fe8af928"",
                    ""path"": ""<Keyboard>/r"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Reload"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""7946cd5d-6cb7-562c-b0b6-aa5486f73d38"",
                    ""path"": ""<Gamepad>/buttonWest"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Reload"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""6846d03d-9802-5cea-8630-2ad3a2f0d24f"",
                    ""path"": ""<Mouse>/rightButton"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Power"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b5483232-7f1c-55c5-b9aa-42fb6289c895"",
                    ""path"": ""<Gamepad>/rightShoulder"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Power"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""335b2b9f-785f-50b4-980e-4002a7970384"",
                    ""path"": ""<Keyboard>/space"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Dash"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""c160d7dd-0187-51d6-b0a2-b59b3633675f"",
                    ""path"": ""<Gamepad>/leftTrigger"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Dash"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        },
        {
            ""name"": ""AdvancedUIActions"",
            ""id"": ""ed132d00-ea9d-5fd3-aed8-29e139abcb0a"",
            ""actions"": [
                {
                    ""name"": ""ToggleMinimap"",
                    ""type"": ""Button"",
                    ""id"": ""f2f0af8b-b71f-54d2-907f-530d33cea4cf"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""MoveSelection"",
                    ""type"": ""Value"",
                    ""id"": ""463519d9-8094-5c8e-a8e9-e8e12865d8b5"",
                    ""expectedControlType"": ""Vector2"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": true
                },
                {
                    ""name"": ""ValidateSelection"",
                    ""type"": ""Button"",
                    ""id"": ""128d31d6-fd41-5f6b-8ec7-558b0859ba83"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Pause"",
                    ""type"": ""Button"",
                    ""id"": ""548b1f4d-cd8c-5b30-8585-f0e882b07522"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""SwitchTabLeft"",
                    ""type"": ""Button"",
                    ""id"": ""981571b9-06fb-54fd-bea7-0aa0ab3e8af6"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""SwitchTabRight"",
                    ""type"": ""Button"",
                    ""id"": ""6abe7b0e-15b3-5c5a-bcfb-5e3ba4e78d29"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""LeftStickLeft"",
                    ""type"": ""Button"",
                    ""id"": ""b0b7c67a-4ab0-5abe-93dd-32c092e69441"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""LeftStickRight"",
                    ""type"": ""Button"",
                    ""id"": ""985da916-79ac-5b4f-ad72-b129abac1448"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Cancel"",
                    ""type"": ""Button"",
                    ""id"": ""87ca2640-a087-56f7-8bf4-01df93f8a646"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""ResetSettings"",
                    ""type"": ""Button"",
                    ""id"": ""25318755-843d-572f-bb5f-ad1b99ce4cbb"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Up"",
                    ""type"": ""Button"",
                    ""id"": ""8fcf0ae5-67ec-5cbc-827e-e956f3ff736e"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Down"",
                    ""type"": ""Button"",
                    ""id"": ""ea94bdc5-8006-52cf-a8ed-1df28e191620"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                }
            ],
            ""bindings"": [
                {
                    ""name"": """",
                    ""id"": ""33376b71-519e-5a5a-b0d3-25ee65cff123"",
                    ""path"": ""<Keyboard>/tab"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""ToggleMinimap"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""0bb8fa37-9e62-5a02-8542-b789b1516272"",
                    ""path"": ""<Gamepad>/select"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""ToggleMinimap"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""Arrows"",
                    ""id"": ""38c2cc5f-867f-5564-9b8c-ce99d202ff15"",
                    ""path"": ""2DVector"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""MoveSelection"",
                    ""isComposite"": true,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""up"",
                    ""id"": ""ffb57432-7e53-507f-b102-c77337726a23"",
                    ""path"": ""<Keyboard>/upArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""MoveSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""down"",
                    ""id"": ""554a739b-b82b-5e99-8169-fbef2dcf808a"",
                    ""path"": ""<Keyboard>/downArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""MoveSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""left"",
                    ""id"": ""f68f86cc-4a0b-5b35-af91-23c855fd6b28"",
                    ""path"": ""<Keyboard>/leftArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""MoveSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""right"",
                    ""id"": ""77ce9a1a-55e2-5638-913b-df3b9e2d8bb8"",
                    ""path"": ""<Keyboard>/rightArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""MoveSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": """",
                    ""id"": ""b3b635a6-2fde-5ad1-b901-26d375295633"",
                    ""path"": ""<Gamepad>/leftStick"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""MoveSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""cee25aac-efc7-5975-89b8-cab595413c7e"",
                    ""path"": ""<Gamepad>/dpad"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""MoveSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""a5cd4537-eb2a-5b3e-8074-7a20f8eb5c8c"",
                    ""path"": ""<Keyboard>/enter"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""ValidateSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b98fb0e8-7919-512a-b782-ebbc99e3afa5"",
                    ""path"": ""<Gamepad>/buttonSouth"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""ValidateSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""428f2bfa-1bfb-5a7b-8d55-88f12fea4018"",
                    ""path"": ""<Keyboard>/escape"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Pause"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b85f462d-cf08-577c-8005-ef7bea68ddc7"",
                    ""path"": ""<Gamepad>/start"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Pause"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b0709f8e-23c7-5926-b541-b27d7560f1bc"",
                    ""path"": ""<Keyboard>/q"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""SwitchTabLeft"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""ed0138e4-c302-55d2-82a8-e82c11db7c96"",
                    ""path"": ""<Gamepad>/leftShoulder"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""SwitchTabLeft"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""6fc34d55-5d0c-5f77-aa09-96642cd56c0f"",
                    ""path"": ""<Keyboard>/e"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""SwitchTabRight"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""15b18f6c-a537-5740-beec-544ac971ec62"",
                    ""path"": ""<Gamepad>/rightShoulder"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""SwitchTabRight"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""869fd9ef-4409-54e0-a06e-c3789768de6c"",
                    ""path"": ""<Gamepad>/leftStick/left"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""LeftStickLeft"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""47b57869-f08a-553b-af2a-0b9311823db2"",
                    ""path"": ""<Gamepad>/dpad/left"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""LeftStickLeft"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""ec4db538-37dc-57fd-b94d-12d6c34599ea"",
                    ""path"": ""<Gamepad>/leftStick/right"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""LeftStickRight"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""aa04fd99-8322-532d-aa56-e0c3d342b348"",
                    ""path"": ""<Gamepad>/dpad/right"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""LeftStickRight"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""47f61310-73bf-5677-bab5-af2abe58c88b"",
                    ""path"": ""<Keyboard>/escape"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Cancel"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b393559d-f71e-55e2-a58a-3bc2a6b63a1a"",
                    ""path"": ""<Gamepad>/buttonEast"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Cancel"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""12bec9ca-2a88-5851-89c1-54f277b6ff30"",
                    ""path"": ""<Keyboard>/delete"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""ResetSettings"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""0e1c26b8-b003-5e49-aec6-aacf80f6d341"",
                    ""path"": ""<Gamepad>/buttonNorth"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""ResetSettings"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""305937c7-6243-5f84-9d82-9643ebde4288"",
                    ""path"": ""<Keyboard>/w"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""cf440e05-8a02-50e7-b018-39500ca108e0"",
                    ""path"": ""<Keyboard>/upArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""91998cee-b817-5ad3-be56-4c290981413c"",
                    ""path"": ""<Gamepad>/leftStick/up"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""ee7f3c6e-686f-5159-beda-b9b0f59d5236"",
                    ""path"": ""<Gamepad>/dpad/up"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""70452477-7362-5126-961a-f8e798f39443"",
                    ""path"": ""<Keyboard>/s"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""ebaf478b-e856-5ac4-a3fe-a29619a7123d"",
                    ""path"": ""<Keyboard>/downArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b26602b1-0ded-55eb-82e8-4af74f92b58a"",
                    ""path"": ""<Gamepad>/leftStick/down"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""76338af7-8980-57d5-9018-139114f98d4b"",
                    ""path"": ""<Gamepad>/dpad/down"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        },
        {
            ""name"": ""Cinematic"",
            ""id"": ""6d288051-f41d-5f74-a13c-3160bb7e4038"",
            ""actions"": [
                {
                    ""name"": ""Skip"",
                    ""type"": ""Button"",
                    ""id"": ""3e55184b-663d-5662-8250-a4a036bff5ef"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                }
            ],
            ""bindings"": [
                {
                    ""name"": """",
                    ""id"": ""fbf36886-7874-52f0-8475-b04d56f624ba"",
                    ""path"": ""<Keyboard>/space"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Skip"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""8dc98434-e238-5d87-ba19-ebfd5f718d2a"",
                    ""path"": ""<Keyboard>/enter"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Skip"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""dc24c787-6fcd-5e79-9d36-ce1f92a78f18"",
                    ""path"": ""<Gamepad>/buttonSouth"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Skip"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        },
        {
            ""name"": ""MapNavigation"",
            ""id"": ""442407f8-8efe-5893-8cd8-6524f23bc650"",
            ""actions"": [
                {
                    ""name"": ""Move"",
                    ""type"": ""Value"",
                    ""id"": ""6fb91385-1435-5323-8a71-81076820a62f"",
                    ""expectedControlType"": ""Vector2"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": true
                }
            ],
            ""bindings"": [
                {
                    ""name"": ""WASD"",
                    ""id"": ""eb5bb68e-4afd-5f14-9aae-f3e8d066434f"",
                    ""path"": ""2DVector"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": """",
                    ""action"": ""Move"",
                    ""isComposite"": true,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": ""up"",
                    ""id"": ""70c1b42f-38b7-5eb7-bfa8-1dfa01ab95d6"",
                    ""path"": ""<Keyboard>/w"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""down"",
                    ""id"": ""c2c113e8-05b2-5be3-a7ef-f539547a1cad"",
                    ""path"": ""<Keyboard>/s"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""left"",
                    ""id"": ""74f532b2-d0df-5617-9da0-03b3bedb4343"",
                    ""path"": ""<Keyboard>/a"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": ""right"",
                    ""id"": ""9dfbf850-5761-53ce-9c52-fc9eefee033d"",
                    ""path"": ""<Keyboard>/d"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": true
                },
                {
                    ""name"": """",
                    ""id"": ""30680d24-e405-5bce-966a-4cf7b188dd2a"",
                    ""path"": ""<Gamepad>/leftStick"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Move"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        },
        {
            ""name"": ""CharacterSelectionMenu"",
            ""id"": ""78193435-cf8c-52b3-bfbb-ff0800e2551f"",
            ""actions"": [
                {
                    ""name"": ""ChooseCharacter"",
                    ""type"": ""Button"",
                    ""id"": ""98949268-aa08-50ef-892e-2721b62de75d"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Cancel"",
                    ""type"": ""Button"",
                    ""id"": ""c8f03097-821b-5f6e-8176-346363eb828f"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""NextCharacter"",
                    ""type"": ""Button"",
                    ""id"": ""174f476f-1a71-5a93-942b-700e39a28379"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""PreviousCharacter"",
                    ""type"": ""Button"",
                    ""id"": ""05115ba1-ee1e-56fa-b6de-7999a186bb03"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Level"",
                    ""type"": ""Button"",
                    ""id"": ""42f17736-b841-59b7-8cda-f4f68dd1d19a"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""ValidateSelection"",
                    ""type"": ""Button"",
                    ""id"": ""81e10ff0-dd96-5c54-b683-5100e57f132b"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                }
            ],
            ""bindings"": [
                {
                    ""name"": """",
                    ""id"": ""ca86cc16-aca8-5150-b901-9550822bfb3d"",
                    ""path"": ""<Keyboard>/space"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""ChooseCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""70f11895-1bf2-5be6-9538-c53d1a22115a"",
                    ""path"": ""<Gamepad>/buttonSouth"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""ChooseCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""f009c1a1-bdcf-5007-af56-3f3514762682"",
                    ""path"": ""<Keyboard>/escape"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Cancel"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""8b4c8eab-0c54-53f7-a2fa-61a7e8726f8f"",
                    ""path"": ""<Gamepad>/buttonEast"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Cancel"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""3e283a7a-e69a-58a2-80aa-fd6b95e2720c"",
                    ""path"": ""<Keyboard>/d"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""NextCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""449c53d2-281a-5b77-8817-2ea6e502a475"",
                    ""path"": ""<Keyboard>/rightArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""NextCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""6b205679-5e51-51f9-9994-cdefbd8c0e6f"",
                    ""path"": ""<Gamepad>/dpad/right"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""NextCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b9c26c8a-f273-5680-bb5d-ba10e0e44833"",
                    ""path"": ""<Gamepad>/leftStick/right"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""NextCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""909cf4f6-3642-564a-8bee-b9747d327ab1"",
                    ""path"": ""<Keyboard>/a"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""PreviousCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""14fd6031-88dd-5313-8b1a-1b64719a0cd5"",
                    ""path"": ""<Keyboard>/leftArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""PreviousCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""d3e3985e-99f0-5ab4-9caf-62846f8f4303"",
                    ""path"": ""<Gamepad>/dpad/left"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""PreviousCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""da35e8bf-8d0c-5184-948f-ccd6af8f14c7"",
                    ""path"": ""<Gamepad>/leftStick/left"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""PreviousCharacter"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""5dc1b9fd-d518-5d66-aaad-bc3aa98faa95"",
                    ""path"": ""<Keyboard>/tab"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Level"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""60d9f6e7-ed5b-5652-ae96-645efb47b199"",
                    ""path"": ""<Gamepad>/buttonNorth"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Level"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""44399e64-11de-5342-8e33-fe637a177e92"",
                    ""path"": ""<Keyboard>/enter"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""ValidateSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""e72ccd44-44c9-5346-8344-0e01df7ad06f"",
                    ""path"": ""<Gamepad>/start"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""ValidateSelection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        },
        {
            ""name"": ""DebriefPanel"",
            ""id"": ""0bec8c53-c764-5622-9612-ed33223fc7df"",
            ""actions"": [
                {
                    ""name"": ""Validate"",
                    ""type"": ""Button"",
                    ""id"": ""221bd675-e6b8-5687-8cb2-1b60940f2f56"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Cancel"",
                    ""type"": ""Button"",
                    ""id"": ""0b69d46a-c1ea-51d9-81d3-3b8d1f2c5b04"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Up"",
                    ""type"": ""Button"",
                    ""id"": ""619b229e-4244-5fc3-b232-9d25f5710e8d"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""Down"",
                    ""type"": ""Button"",
                    ""id"": ""b27ca9c9-c61c-54ee-9f9d-c1a8bd4bb7b1"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                }
            ],
            ""bindings"": [
                {
                    ""name"": """",
                    ""id"": ""d623ac13-501c-516a-9835-e3e6554b495f"",
                    ""path"": ""<Keyboard>/space"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Validate"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""4cbeb8ab-b391-51e3-b2f4-d9f9e858eec1"",
                    ""path"": ""<Keyboard>/enter"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Validate"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""5ffc1f42-48fa-56c1-a0a8-b1d17c63b9d1"",
                    ""path"": ""<Gamepad>/buttonSouth"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Validate"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""2489a205-552f-58e6-9499-ed9afc29dcf8"",
                    ""path"": ""<Keyboard>/escape"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Cancel"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""8bd5da7f-10b5-5d1d-9dc2-0c6754f19a82"",
                    ""path"": ""<Gamepad>/buttonEast"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Cancel"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""61f38453-62dd-5ae4-88b6-f3cd7c95f0b4"",
                    ""path"": ""<Keyboard>/w"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""4ba736b0-a1a8-528d-ad6a-91a30b69ad2f"",
                    ""path"": ""<Keyboard>/upArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""9e2520da-bb17-5574-9180-31db1b53b533"",
                    ""path"": ""<Gamepad>/leftStick/up"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""d79642b2-c0dd-54bb-8cbb-6a1146c24c10"",
                    ""path"": ""<Gamepad>/dpad/up"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Up"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""b5e14fb0-6c0e-554c-8e74-19f602649f7c"",
                    ""path"": ""<Keyboard>/s"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""e865f4b7-f64d-5422-8358-a78a42596933"",
                    ""path"": ""<Keyboard>/downArrow"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""03c70a6a-1be1-5a5b-8465-48bc0ab9d859"",
                    ""path"": ""<Gamepad>/leftStick/down"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""7ff48998-61d2-525b-8f41-9544c7f35e05"",
                    ""path"": ""<Gamepad>/dpad/down"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Gamepad"",
                    ""action"": ""Down"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        },
        {
            ""name"": ""AdminUIAction"",
            ""id"": ""6b2407b0-30b5-5386-a703-46b86970db7f"",
            ""actions"": [
                {
                    ""name"": ""ShowDebugWindow"",
                    ""type"": ""Button"",
                    ""id"": ""d4a8a572-f690-553b-ae47-82a042a38792"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                },
                {
                    ""name"": ""ChangeCameraProjection"",
                    ""type"": ""Button"",
                    ""id"": ""f3e54b67-368d-5729-9ef0-9219726f08b3"",
                    ""expectedControlType"": ""Button"",
                    ""processors"": """",
                    ""interactions"": """",
                    ""initialStateCheck"": false
                }
            ],
            ""bindings"": [
                {
                    ""name"": """",
                    ""id"": ""2583791b-c7d9-57bd-8424-681e29ae4b4a"",
                    ""path"": ""<Keyboard>/f1"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""ShowDebugWindow"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                },
                {
                    ""name"": """",
                    ""id"": ""61b76ede-db69-592f-939e-441659aa40f9"",
                    ""path"": ""<Keyboard>/f2"",
                    ""interactions"": """",
                    ""processors"": """",
                    ""groups"": ""Keyboard&Mouse"",
                    ""action"": ""ChangeCameraProjection"",
                    ""isComposite"": false,
                    ""isPartOfComposite"": false
                }
            ]
        }
    ],
    ""controlSchemes"": [
        {
            ""name"": ""Keyboard&Mouse"",
            ""bindingGroup"": ""Keyboard&Mouse"",
            ""devices"": [
                {
                    ""devicePath"": ""<Keyboard>"",
                    ""isOptional"": false,
                    ""isOR"": false
                },
                {
                    ""devicePath"": ""<Mouse>"",
                    ""isOptional"": false,
                    ""isOR"": false
                }
            ]
        },
        {
            ""name"": ""Gamepad"",
            ""bindingGroup"": ""Gamepad"",
            ""devices"": [
                {
                    ""devicePath"": ""<Gamepad>"",
                    ""isOptional"": false,
                    ""isOR"": false
                }
            ]
        }
    ]
}");
        // Hero
        m_Hero = asset.FindActionMap("Hero", throwIfNotFound: true);
        // Take is a button bound to E for keyboard and mouse, or to the south button for gamepad.
        // Both controls also serve other maps: E is SwitchTabRight, and south is
        // ValidateSelection, Skip, ChooseCharacter and Validate.
        m_Hero_Take = m_Hero.FindAction("Take", throwIfNotFound: true);
        // Move combines a WASD 2DVector composite (W up, S down, A left, D right) with the gamepad
        // left stick.
        m_Hero_Move = m_Hero.FindAction("Move", throwIfNotFound: true);
        // TargetAbsolute has only the mouse position binding, so gamepad-only devices never drive
        // it.
        m_Hero_TargetAbsolute = m_Hero.FindAction("TargetAbsolute", throwIfNotFound: true);
        // TargetDelta has only the gamepad right stick, the counterpart of TargetAbsolute when
        // there is no mouse.
        m_Hero_TargetDelta = m_Hero.FindAction("TargetDelta", throwIfNotFound: true);
        // Shoot: left mouse button or gamepad right trigger.
        m_Hero_Shoot = m_Hero.FindAction("Shoot", throwIfNotFound: true);
        // Reload: R or the gamepad west button.
        m_Hero_Reload = m_Hero.FindAction("Reload", throwIfNotFound: true);
        // Power: right mouse button or the gamepad right shoulder, which is also SwitchTabRight in
        // AdvancedUIActions.
        m_Hero_Power = m_Hero.FindAction("Power", throwIfNotFound: true);
        // Dash: Space or the gamepad left trigger; Space is also Skip, ChooseCharacter and
        // Validate in other maps.
        m_Hero_Dash = m_Hero.FindAction("Dash", throwIfNotFound: true);
        // AdvancedUIActions
        m_AdvancedUIActions = asset.FindActionMap("AdvancedUIActions", throwIfNotFound: true);
        // ToggleMinimap: Tab or the gamepad select button; Tab is also Level in
        // CharacterSelectionMenu.
        m_AdvancedUIActions_ToggleMinimap = m_AdvancedUIActions.FindAction("ToggleMinimap", throwIfNotFound: true);
        // MoveSelection has three bindings: an Arrows 2DVector composite on the four arrow keys,
        // the left stick, and the dpad.
        m_AdvancedUIActions_MoveSelection = m_AdvancedUIActions.FindAction("MoveSelection", throwIfNotFound: true);
        // ValidateSelection: Enter or the gamepad south button. This pair differs from
        // CharacterSelectionMenu's ValidateSelection, which uses start on the gamepad.
        m_AdvancedUIActions_ValidateSelection = m_AdvancedUIActions.FindAction("ValidateSelection", throwIfNotFound: true);
        // Pause: Escape or the gamepad start button.
        m_AdvancedUIActions_Pause = m_AdvancedUIActions.FindAction("Pause", throwIfNotFound: true);
        // SwitchTabLeft: Q or the gamepad left shoulder.
        m_AdvancedUIActions_SwitchTabLeft = m_AdvancedUIActions.FindAction("SwitchTabLeft", throwIfNotFound: true);
        // SwitchTabRight: E or the gamepad right shoulder, the same controls as Hero's Take and
        // Power.
        m_AdvancedUIActions_SwitchTabRight = m_AdvancedUIActions.FindAction("SwitchTabRight", throwIfNotFound: true);
        // LeftStickLeft has gamepad bindings only: the left stick pushed left, or dpad left.
        m_AdvancedUIActions_LeftStickLeft = m_AdvancedUIActions.FindAction("LeftStickLeft", throwIfNotFound: true);
        // LeftStickRight mirrors it: the left stick pushed right, or dpad right.
        m_AdvancedUIActions_LeftStickRight = m_AdvancedUIActions.FindAction("LeftStickRight", throwIfNotFound: true);
        // Cancel: Escape or the gamepad east button. Escape is also Pause in this map, so one
        // Escape press triggers both while the map is enabled.
        m_AdvancedUIActions_Cancel = m_AdvancedUIActions.FindAction("Cancel", throwIfNotFound: true);
        // ResetSettings: Delete or the gamepad north button.
        m_AdvancedUIActions_ResetSettings = m_AdvancedUIActions.FindAction("ResetSettings", throwIfNotFound: true);
        // Up has four bindings: W, up arrow, left stick up and dpad up.
        m_AdvancedUIActions_Up = m_AdvancedUIActions.FindAction("Up", throwIfNotFound: true);
        // Down mirrors Up: S, down arrow, left stick down and dpad down.
        m_AdvancedUIActions_Down = m_AdvancedUIActions.FindAction("Down", throwIfNotFound: true);
        // Cinematic
        m_Cinematic = asset.FindActionMap("Cinematic", throwIfNotFound: true);
        // Skip, the map's only action, has three bindings: Space, Enter and the gamepad south
        // button.
        m_Cinematic_Skip = m_Cinematic.FindAction("Skip", throwIfNotFound: true);
        // MapNavigation
        m_MapNavigation = asset.FindActionMap("MapNavigation", throwIfNotFound: true);
        // MapNavigation's Move has the same WASD composite and left stick as Hero's Move but is a
        // separate action, so the name alone can't tell them apart.
        m_MapNavigation_Move = m_MapNavigation.FindAction("Move", throwIfNotFound: true);
        // CharacterSelectionMenu
        m_CharacterSelectionMenu = asset.FindActionMap("CharacterSelectionMenu", throwIfNotFound: true);
        // ChooseCharacter: Space or the gamepad south button.
        m_CharacterSelectionMenu_ChooseCharacter = m_CharacterSelectionMenu.FindAction("ChooseCharacter", throwIfNotFound: true);
        // Cancel: Escape or the gamepad east button, the same controls as the Cancel actions of
        // AdvancedUIActions and DebriefPanel.
        m_CharacterSelectionMenu_Cancel = m_CharacterSelectionMenu.FindAction("Cancel", throwIfNotFound: true);
        // NextCharacter: D, right arrow, dpad right, or the left stick pushed right.
        m_CharacterSelectionMenu_NextCharacter = m_CharacterSelectionMenu.FindAction("NextCharacter", throwIfNotFound: true);
        // PreviousCharacter: A, left arrow, dpad left, or the left stick pushed left.
        m_CharacterSelectionMenu_PreviousCharacter = m_CharacterSelectionMenu.FindAction("PreviousCharacter", throwIfNotFound: true);
        // Level: Tab or the gamepad north button.
        m_CharacterSelectionMenu_Level = m_CharacterSelectionMenu.FindAction("Level", throwIfNotFound: true);
        // ValidateSelection: Enter or the gamepad start button.
        m_CharacterSelectionMenu_ValidateSelection = m_CharacterSelectionMenu.FindAction("ValidateSelection", throwIfNotFound: true);
        // DebriefPanel
        m_DebriefPanel = asset.FindActionMap("DebriefPanel", throwIfNotFound: true);
        // Validate: Space, Enter or the gamepad south button.
        m_DebriefPanel_Validate = m_DebriefPanel.FindAction("Validate", throwIfNotFound: true);
        // Cancel: Escape or the gamepad east button.
        m_DebriefPanel_Cancel = m_DebriefPanel.FindAction("Cancel", throwIfNotFound: true);
        // Up: W, up arrow, left stick up or dpad up, as in AdvancedUIActions.
        m_DebriefPanel_Up = m_DebriefPanel.FindAction("Up", throwIfNotFound: true);
        // Down: S, down arrow, left stick down or dpad down.
        m_DebriefPanel_Down = m_DebriefPanel.FindAction("Down", throwIfNotFound: true);
        // AdminUIAction
        m_AdminUIAction = asset.FindActionMap("AdminUIAction", throwIfNotFound: true);
        // ShowDebugWindow has only F1, so no gamepad can trigger it.
        m_AdminUIAction_ShowDebugWindow = m_AdminUIAction.FindAction("ShowDebugWindow", throwIfNotFound: true);
        // ChangeCameraProjection has only F2 and is keyboard-only as well.
        m_AdminUIAction_ChangeCameraProjection = m_AdminUIAction.FindAction("ChangeCameraProjection", throwIfNotFound: true);
    }

    /// <summary>
    /// Destroys the asset without disabling the actions first, which is why the finder calls
    /// Disable before this. Afterwards the cached fields and struct views point into a destroyed
    /// asset and must not be used.
    /// </summary>
    public void Dispose()
    {
        // Object.Destroy defers the actual destruction until after the current frame's update.
        UnityEngine.Object.Destroy(asset);
    }

    /// <summary>
    /// Restricts which bindings the actions use. For example, InputBinding.MaskByGroup("Gamepad")
    /// keeps the left stick on Move and drops the WASD parts, whose groups are Keyboard&amp;Mouse.
    /// Null removes the filter.
    /// </summary>
    public InputBinding? bindingMask
    {
        get => asset.bindingMask;
        set => asset.bindingMask = value;
    }

    /// <summary>
    /// Limits every action to the given devices, while null lets them use any device. The finder's
    /// SetDevices writes here to tie one instance to one user.
    /// </summary>
    public ReadOnlyArray<InputDevice>? devices
    {
        get => asset.devices;
        set => asset.devices = value;
    }

    /// <summary>
    /// The two schemes from the JSON: Keyboard&amp;Mouse, which needs both a keyboard and a mouse,
    /// and Gamepad, which needs a gamepad.
    /// </summary>
    public ReadOnlyArray<InputControlScheme> controlSchemes => asset.controlSchemes;

    /// <summary>
    /// Checks membership in this instance's asset, so an action with the same id from another
    /// PlayerActions is not contained.
    /// </summary>
    public bool Contains(InputAction action)
    {
        return asset.Contains(action);
    }

    /// <summary>
    /// Enumerates the actions of every map in the asset, 34 in all: 8 + 12 + 1 + 1 + 6 + 4 + 2.
    /// </summary>
    public IEnumerator<InputAction> GetEnumerator()
    {
        return asset.GetEnumerator();
    }

    /// <summary>
    /// Non-generic IEnumerable form, forwarding to the typed enumerator.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Enables all 34 actions across the seven maps at once, whereas the struct views each enable
    /// one map.
    /// </summary>
    public void Enable()
    {
        asset.Enable();
    }

    /// <summary>
    /// Disables every action, whether it was enabled by map, by the whole asset, or one at a time
    /// by the finder.
    /// </summary>
    public void Disable()
    {
        asset.Disable();
    }

    /// <summary>
    /// Every binding of every map, composite parents included. Each composite is followed by its
    /// up, down, left and right parts in JSON order.
    /// </summary>
    public IEnumerable<InputBinding> bindings => asset.bindings;

    /// <summary>
    /// Accepts a bare name, a "map/action" path or an id string. A bare name shared by maps, such
    /// as Cancel, can resolve in the wrong map, so the finder builds the path. On a miss it returns
    /// null unless throwIfNotFound is set.
    /// </summary>
    public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
    {
        return asset.FindAction(actionNameOrId, throwIfNotFound);
    }

    /// <summary>
    /// Returns the index of a binding matching the mask, together with its action, or -1 when none
    /// matches. A mask on path "&lt;Keyboard&gt;/e" matches both Take and SwitchTabRight, yet only
    /// one is reported.
    /// </summary>
    public int FindBinding(InputBinding bindingMask, out InputAction action)
    {
        return asset.FindBinding(bindingMask, out action);
    }

    // Hero
    private readonly InputActionMap m_Hero;
    /// <summary>
    /// Button; readonly and set only in the constructor, so every read gives the same InputAction
    /// object for the asset's life.
    /// </summary>
    private readonly InputAction m_Hero_Take;
    /// <summary>
    /// Value action expecting Vector2 with initialStateCheck on, so a stick already held when the
    /// action is enabled is reported at once.
    /// </summary>
    private readonly InputAction m_Hero_Move;
    /// <summary>
    /// Vector2 in screen pixels from the mouse position, e.g. (960, 540) at the centre of a 1920 ×
    /// 1080 window.
    /// </summary>
    private readonly InputAction m_Hero_TargetAbsolute;
    /// <summary>
    /// Vector2 from the right stick, each axis between -1 and 1.
    /// </summary>
    private readonly InputAction m_Hero_TargetDelta;
    /// <summary>
    /// Button; the analog right trigger counts as pressed once it passes the press point.
    /// </summary>
    private readonly InputAction m_Hero_Shoot;
    /// <summary>
    /// Button fired by a key or a face button, with no analog control involved.
    /// </summary>
    private readonly InputAction m_Hero_Reload;
    /// <summary>
    /// Button driven by a mouse button or a shoulder button.
    /// </summary>
    private readonly InputAction m_Hero_Power;
    /// <summary>
    /// Button; the left trigger is analog and counts once it passes the press point, as Shoot's
    /// does.
    /// </summary>
    private readonly InputAction m_Hero_Dash;

    /// <summary>
    /// View of the Hero map that holds only the wrapper reference. As a struct it costs no heap
    /// allocation, and every copy reaches the same map and actions.
    /// </summary>
    public struct HeroActions
    {
        /// <summary>
        /// The PlayerActions the view reads from; in default(HeroActions) it is null, and every
        /// member then throws.
        /// </summary>
        private @PlayerActions m_Wrapper;

        /// <summary>
        /// The Hero property passes the owning instance; any PlayerActions works and gives that
        /// instance's actions.
        /// </summary>
        public HeroActions(@PlayerActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// Reads the wrapper's field, so every HeroActions copy returns this same Take action
        /// without a name lookup.
        /// </summary>
        public InputAction @Take => m_Wrapper.m_Hero_Take;

        /// <summary>
        /// ReadValue&lt;Vector2&gt;() gives (0, 1) with only W held, and about (0.71, 0.71) with W
        /// and D, since the 2DVector composite normalizes by default.
        /// </summary>
        public InputAction @Move => m_Wrapper.m_Hero_Move;

        /// <summary>
        /// With only gamepad devices, this action has no control and reads (0, 0).
        /// </summary>
        public InputAction @TargetAbsolute => m_Wrapper.m_Hero_TargetAbsolute;

        /// <summary>
        /// Gamepad sticks have a default dead zone, so a stick at rest reads (0, 0) rather than
        /// small drift.
        /// </summary>
        public InputAction @TargetDelta => m_Wrapper.m_Hero_TargetDelta;

        /// <summary>
        /// performed fires on press; for the trigger, that is once it crosses the press point.
        /// </summary>
        public InputAction @Shoot => m_Wrapper.m_Hero_Shoot;

        /// <summary>
        /// Its gamepad control, the west button, is used by no other action in the JSON.
        /// </summary>
        public InputAction @Reload => m_Wrapper.m_Hero_Reload;

        /// <summary>
        /// The right shoulder also triggers AdvancedUIActions' SwitchTabRight when that map is
        /// enabled at the same time.
        /// </summary>
        public InputAction @Power => m_Wrapper.m_Hero_Power;

        /// <summary>
        /// Space also triggers Skip, ChooseCharacter and Validate in any of their maps enabled at
        /// the same time.
        /// </summary>
        public InputAction @Dash => m_Wrapper.m_Hero_Dash;

        /// <summary>
        /// Returns the map itself for what the view doesn't wrap, such as actionTriggered or a
        /// per-map binding mask.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_Hero;
        }

        /// <summary>
        /// Enables the eight Hero actions only; other maps keep their own state.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        /// <summary>
        /// Disables all eight, including ones enabled singly; an action in progress, such as a held
        /// button, is canceled.
        /// </summary>
        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// True when any Hero action is enabled, not only when all are, so actions enabled one by
        /// one through the finder make it true.
        /// </summary>
        public bool enabled => Get().enabled;
    }

    /// <summary>
    /// Builds a new view on each read; it holds no state, so caching it or reading it again gives
    /// the same actions.
    /// </summary>
    public HeroActions @Hero => new HeroActions(this);

    // AdvancedUIActions
    private readonly InputActionMap m_AdvancedUIActions;
    /// <summary>
    /// Button whose performed fires once per press of Tab or select, not on each frame it is held.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_ToggleMinimap;
    /// <summary>
    /// Value action expecting Vector2 with initialStateCheck, so arrows, stick or dpad already held
    /// when the action is enabled are reported at once.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_MoveSelection;
    /// <summary>
    /// Button; its south-button binding is shared with Hero's Take and several other maps' confirm
    /// actions.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_ValidateSelection;
    /// <summary>
    /// Button sharing Escape with Cancel in the same map.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_Pause;
    /// <summary>
    /// Button on a key and a shoulder, both digital.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_SwitchTabLeft;
    /// <summary>
    /// Button on E and the right shoulder.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_SwitchTabRight;
    /// <summary>
    /// Button built from a stick direction and a dpad direction, so it reads as pressed or released
    /// rather than as an axis.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_LeftStickLeft;
    /// <summary>
    /// Button, the rightward twin of LeftStickLeft.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_LeftStickRight;
    /// <summary>
    /// Button; a different object from the Cancel actions of CharacterSelectionMenu and
    /// DebriefPanel.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_Cancel;
    /// <summary>
    /// Button on Delete and the north button.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_ResetSettings;
    /// <summary>
    /// Button combining two keys and two gamepad directions, as Down does.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_Up;
    /// <summary>
    /// Button, the downward counterpart of Up.
    /// </summary>
    private readonly InputAction m_AdvancedUIActions_Down;

    /// <summary>
    /// View of the AdvancedUIActions map; it holds only the wrapper, so copies are free and
    /// interchangeable.
    /// </summary>
    public struct AdvancedUIActionsActions
    {
        /// <summary>
        /// Null in default(AdvancedUIActionsActions), which makes every member throw.
        /// </summary>
        private @PlayerActions m_Wrapper;

        /// <summary>
        /// Set by the AdvancedUIActions property to the owning instance.
        /// </summary>
        public AdvancedUIActionsActions(@PlayerActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// Returns the wrapper's cached field, so no name lookup happens per read.
        /// </summary>
        public InputAction @ToggleMinimap => m_Wrapper.m_AdvancedUIActions_ToggleMinimap;

        /// <summary>
        /// When arrows, stick and dpad act at once, the action follows the control pushed furthest.
        /// ReadValue&lt;Vector2&gt;() gives (-1, 0) with only the left arrow held.
        /// </summary>
        public InputAction @MoveSelection => m_Wrapper.m_AdvancedUIActions_MoveSelection;

        /// <summary>
        /// performed fires on an Enter or south-button press.
        /// </summary>
        public InputAction @ValidateSelection => m_Wrapper.m_AdvancedUIActions_ValidateSelection;

        /// <summary>
        /// Shares Escape with Cancel, so code reading both sees one press twice.
        /// </summary>
        public InputAction @Pause => m_Wrapper.m_AdvancedUIActions_Pause;

        /// <summary>
        /// One press of Q or the left shoulder fires performed once.
        /// </summary>
        public InputAction @SwitchTabLeft => m_Wrapper.m_AdvancedUIActions_SwitchTabLeft;

        /// <summary>
        /// Fires for E and the right shoulder, the controls of Hero's Take and Power.
        /// </summary>
        public InputAction @SwitchTabRight => m_Wrapper.m_AdvancedUIActions_SwitchTabRight;

        /// <summary>
        /// The stick direction counts as pressed once its leftward push passes the press point, 0.5
        /// by default; dpad left counts directly.
        /// </summary>
        public InputAction @LeftStickLeft => m_Wrapper.m_AdvancedUIActions_LeftStickLeft;

        /// <summary>
        /// LeftStickLeft mirrored: the stick pushed right past the press point, or dpad right.
        /// </summary>
        public InputAction @LeftStickRight => m_Wrapper.m_AdvancedUIActions_LeftStickRight;

        /// <summary>
        /// A separate Cancel from the other two maps', so enabling this one leaves theirs alone.
        /// </summary>
        public InputAction @Cancel => m_Wrapper.m_AdvancedUIActions_Cancel;

        /// <summary>
        /// Fires on Delete or the north button.
        /// </summary>
        public InputAction @ResetSettings => m_Wrapper.m_AdvancedUIActions_ResetSettings;

        /// <summary>
        /// Any of its four controls counts: W, up arrow, stick up past the press point, or dpad up.
        /// </summary>
        public InputAction @Up => m_Wrapper.m_AdvancedUIActions_Up;

        /// <summary>
        /// Fires on S, down arrow, stick down past the press point, or dpad down.
        /// </summary>
        public InputAction @Down => m_Wrapper.m_AdvancedUIActions_Down;

        /// <summary>
        /// Returns the map, e.g. to limit it alone to some devices through its own devices
        /// property.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_AdvancedUIActions;
        }

        /// <summary>
        /// Enables the twelve actions of the map together.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        /// <summary>
        /// Disables all twelve, canceling any in progress.
        /// </summary>
        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// True once any of the twelve is enabled.
        /// </summary>
        public bool enabled => Get().enabled;
    }

    /// <summary>
    /// Each read builds a fresh, stateless view over the same map.
    /// </summary>
    public AdvancedUIActionsActions @AdvancedUIActions => new AdvancedUIActionsActions(this);

    // Cinematic
    private readonly InputActionMap m_Cinematic;
    /// <summary>
    /// Button, the map's single action.
    /// </summary>
    private readonly InputAction m_Cinematic_Skip;

    /// <summary>
    /// View of the single-action Cinematic map, holding only the wrapper.
    /// </summary>
    public struct CinematicActions
    {
        /// <summary>
        /// Null in default(CinematicActions), so its members then throw.
        /// </summary>
        private @PlayerActions m_Wrapper;

        /// <summary>
        /// Set by the Cinematic property.
        /// </summary>
        public CinematicActions(@PlayerActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// performed fires for any of Space, Enter or the south button; these controls are also
        /// bound in other maps.
        /// </summary>
        public InputAction @Skip => m_Wrapper.m_Cinematic_Skip;

        /// <summary>
        /// Gives the map for what the view doesn't wrap.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_Cinematic;
        }

        /// <summary>
        /// Enables Skip; with Hero also enabled, Space triggers both Skip and Dash.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        /// <summary>
        /// Disables Skip, canceling it if it is in progress.
        /// </summary>
        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// Follows Skip's enabled state, since the map has no other action.
        /// </summary>
        public bool enabled => Get().enabled;
    }

    /// <summary>
    /// A fresh, stateless view per read.
    /// </summary>
    public CinematicActions @Cinematic => new CinematicActions(this);

    // MapNavigation
    private readonly InputActionMap m_MapNavigation;
    /// <summary>
    /// Value action expecting Vector2 with initialStateCheck; a distinct object from Hero's Move
    /// although both are named Move.
    /// </summary>
    private readonly InputAction m_MapNavigation_Move;

    /// <summary>
    /// View of the one-action MapNavigation map.
    /// </summary>
    public struct MapNavigationActions
    {
        /// <summary>
        /// Null in a default view, which makes the members throw.
        /// </summary>
        private @PlayerActions m_Wrapper;

        /// <summary>
        /// Set by the MapNavigation property.
        /// </summary>
        public MapNavigationActions(@PlayerActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// ReadValue&lt;Vector2&gt;() gives (1, 0) with only D held, and (0, 0) with A and D
        /// together, since opposite parts cancel.
        /// </summary>
        public InputAction @Move => m_Wrapper.m_MapNavigation_Move;

        /// <summary>
        /// The map itself, for members the view lacks.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_MapNavigation;
        }

        /// <summary>
        /// Enables this Move only; Hero's Move keeps its own state.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        /// <summary>
        /// Disables this Move only.
        /// </summary>
        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// Follows the single action's enabled state.
        /// </summary>
        public bool enabled => Get().enabled;
    }

    /// <summary>
    /// Builds a fresh, stateless view.
    /// </summary>
    public MapNavigationActions @MapNavigation => new MapNavigationActions(this);

    // CharacterSelectionMenu
    private readonly InputActionMap m_CharacterSelectionMenu;
    /// <summary>
    /// Button on Space and the south button.
    /// </summary>
    private readonly InputAction m_CharacterSelectionMenu_ChooseCharacter;
    /// <summary>
    /// Button, distinct from the other maps' Cancel actions.
    /// </summary>
    private readonly InputAction m_CharacterSelectionMenu_Cancel;
    /// <summary>
    /// Button whose stick binding counts once the push passes the press point.
    /// </summary>
    private readonly InputAction m_CharacterSelectionMenu_NextCharacter;
    /// <summary>
    /// Button, the mirror of NextCharacter.
    /// </summary>
    private readonly InputAction m_CharacterSelectionMenu_PreviousCharacter;
    /// <summary>
    /// Button on Tab and the north button.
    /// </summary>
    private readonly InputAction m_CharacterSelectionMenu_Level;
    /// <summary>
    /// Button whose gamepad control is start, unlike AdvancedUIActions' ValidateSelection on the
    /// south button.
    /// </summary>
    private readonly InputAction m_CharacterSelectionMenu_ValidateSelection;

    /// <summary>
    /// View of the CharacterSelectionMenu map, holding only the wrapper.
    /// </summary>
    public struct CharacterSelectionMenuActions
    {
        /// <summary>
        /// Null in default(CharacterSelectionMenuActions), which makes the members throw.
        /// </summary>
        private @PlayerActions m_Wrapper;

        /// <summary>
        /// Set by the CharacterSelectionMenu property.
        /// </summary>
        public CharacterSelectionMenuActions(@PlayerActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// Fires on Space or the south button, which are also the controls of Skip and Validate
        /// elsewhere.
        /// </summary>
        public InputAction @ChooseCharacter => m_Wrapper.m_CharacterSelectionMenu_ChooseCharacter;

        /// <summary>
        /// Fires on Escape or the east button.
        /// </summary>
        public InputAction @Cancel => m_Wrapper.m_CharacterSelectionMenu_Cancel;

        /// <summary>
        /// Any of four controls counts: D, right arrow, dpad right, or stick right.
        /// </summary>
        public InputAction @NextCharacter => m_Wrapper.m_CharacterSelectionMenu_NextCharacter;

        /// <summary>
        /// Fires on A, left arrow, dpad left, or stick left.
        /// </summary>
        public InputAction @PreviousCharacter => m_Wrapper.m_CharacterSelectionMenu_PreviousCharacter;

        /// <summary>
        /// Fires on Tab or the north button; Tab is also ToggleMinimap's key in AdvancedUIActions.
        /// </summary>
        public InputAction @Level => m_Wrapper.m_CharacterSelectionMenu_Level;

        /// <summary>
        /// Fires on Enter or start, not on the south button.
        /// </summary>
        public InputAction @ValidateSelection => m_Wrapper.m_CharacterSelectionMenu_ValidateSelection;

        /// <summary>
        /// The map, for members the view doesn't wrap.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_CharacterSelectionMenu;
        }

        /// <summary>
        /// Enables the six actions together.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        /// <summary>
        /// Disables all six, canceling any in progress.
        /// </summary>
        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// True once any of the six is enabled.
        /// </summary>
        public bool enabled => Get().enabled;
    }

    /// <summary>
    /// A fresh, stateless view per read.
    /// </summary>
    public CharacterSelectionMenuActions @CharacterSelectionMenu => new CharacterSelectionMenuActions(this);

    // DebriefPanel
    private readonly InputActionMap m_DebriefPanel;
    /// <summary>
    /// Button with three controls: two keys and a face button.
    /// </summary>
    private readonly InputAction m_DebriefPanel_Validate;
    /// <summary>
    /// Button on Escape and the east button.
    /// </summary>
    private readonly InputAction m_DebriefPanel_Cancel;
    /// <summary>
    /// Button on two keys and two gamepad directions.
    /// </summary>
    private readonly InputAction m_DebriefPanel_Up;
    /// <summary>
    /// Button, the downward counterpart of Up.
    /// </summary>
    private readonly InputAction m_DebriefPanel_Down;

    /// <summary>
    /// View of the DebriefPanel map, holding only the wrapper.
    /// </summary>
    public struct DebriefPanelActions
    {
        /// <summary>
        /// Null in a default view, which makes the members throw.
        /// </summary>
        private @PlayerActions m_Wrapper;

        /// <summary>
        /// Set by the DebriefPanel property.
        /// </summary>
        public DebriefPanelActions(@PlayerActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// Fires on Space, Enter or the south button.
        /// </summary>
        public InputAction @Validate => m_Wrapper.m_DebriefPanel_Validate;

        /// <summary>
        /// Fires on Escape or the east button.
        /// </summary>
        public InputAction @Cancel => m_Wrapper.m_DebriefPanel_Cancel;

        /// <summary>
        /// Fires on W, up arrow, stick up or dpad up; the stick counts once it passes the press
        /// point.
        /// </summary>
        public InputAction @Up => m_Wrapper.m_DebriefPanel_Up;

        /// <summary>
        /// The mirror of Up, downward.
        /// </summary>
        public InputAction @Down => m_Wrapper.m_DebriefPanel_Down;

        /// <summary>
        /// The map itself.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_DebriefPanel;
        }

        /// <summary>
        /// Enables the four actions together.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        /// <summary>
        /// Disables the four.
        /// </summary>
        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// True once any of the four is enabled.
        /// </summary>
        public bool enabled => Get().enabled;
    }

    /// <summary>
    /// A fresh, stateless view per read.
    /// </summary>
    public DebriefPanelActions @DebriefPanel => new DebriefPanelActions(this);

    // AdminUIAction
    private readonly InputActionMap m_AdminUIAction;
    /// <summary>
    /// Button with a keyboard binding only.
    /// </summary>
    private readonly InputAction m_AdminUIAction_ShowDebugWindow;
    /// <summary>
    /// Button, also keyboard-only.
    /// </summary>
    private readonly InputAction m_AdminUIAction_ChangeCameraProjection;

    /// <summary>
    /// View of the AdminUIAction map, holding only the wrapper.
    /// </summary>
    public struct AdminUIActionActions
    {
        /// <summary>
        /// Null in a default view, which makes the members throw.
        /// </summary>
        private @PlayerActions m_Wrapper;

        /// <summary>
        /// Set by the AdminUIAction property.
        /// </summary>
        public AdminUIActionActions(@PlayerActions wrapper)
        {
            m_Wrapper = wrapper;
        }

        /// <summary>
        /// Fires on F1 only, so devices limited to a gamepad never trigger it.
        /// </summary>
        public InputAction @ShowDebugWindow => m_Wrapper.m_AdminUIAction_ShowDebugWindow;

        /// <summary>
        /// Fires on F2 only.
        /// </summary>
        public InputAction @ChangeCameraProjection => m_Wrapper.m_AdminUIAction_ChangeCameraProjection;

        /// <summary>
        /// The map itself.
        /// </summary>
        public InputActionMap Get()
        {
            return m_Wrapper.m_AdminUIAction;
        }

        /// <summary>
        /// Enables both actions.
        /// </summary>
        public void Enable()
        {
            Get().Enable();
        }

        /// <summary>
        /// Disables both.
        /// </summary>
        public void Disable()
        {
            Get().Disable();
        }

        /// <summary>
        /// True once either action is enabled.
        /// </summary>
        public bool enabled => Get().enabled;
    }

    /// <summary>
    /// A fresh, stateless view per read.
    /// </summary>
    public AdminUIActionActions @AdminUIAction => new AdminUIActionActions(this);
}
