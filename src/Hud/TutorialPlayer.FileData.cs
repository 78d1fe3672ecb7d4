/*
 * Describes the JSON layout of a tutorial file: a version number, an arrows-together flag and a
 * list of parts, each with up to three text keys, source and target place names, a priority and a
 * scoring type.
 */
using System;

using Solitaire.Core;
using CardsCore;
using App;

using Microsoft.Xna.Framework;

using Engine;

namespace Hud
{
    public partial class TutorialPlayer
    {

        [System.Reflection.Obfuscation  ]
        class TutPlayFileData
        {
            public class PlayPartData
            {
                public string Token1;
                public string Token2;
                public string Token3;
                public string From;
                public string To;

                public sbyte Priority;
                public TutPlayPartType Details;
            }

            public int Version;
            public sbyte ArrowsTogether;
            public PlayPartData[] Parts;

        }

    }
}
