/*
 * Builds the complete look of a MessageWindowManager from one image atlas and fills its layout
 * settings with fixed numbers. LoadWindowSkin first registers the atlas under the key "Buttons".
 * It then creates named texture buttons, fills the numbered standard-button slots and the numbered
 * overlay slots, each as a rectangle of that atlas. For each one it sets slicing, margins and, for
 * some, per-state RGBA colours, looking the button up by the same name string it was created with.
 * ApplyLayoutDefaults is a separate step that switches the settings to dimension sets and writes
 * five sets of measurements. The only state the two methods share is the manager passed in, and
 * they do not depend on each other's order.
 */
using System;
using App;
using Core;
using Engine;
using ButtonState2 = Core.TextureButtonManager.ButtonState2;
using StandardButton = Core.TextureButtonManager.StandardButton;
using Overlay = Core.TextureButtonManager.Overlay;

namespace Hud {

/// <summary>Loads the window skin textures, texture buttons and layout defaults.</summary>
public static class SkinLoader {

   /// <summary>Registers the button atlas and all texture buttons built from it.</summary>
   /// <param name="mwinp">The window manager whose textures are filled.</param>
   /// <param name="pathSep">Optional folder prefix for the atlas image.</param>
   /// <returns>False if any step failed.</returns>
   public static bool LoadWindowSkin(MessageWindowManager mwinp, string pathSep=null)
   {
      // Rejects a missing manager before anything else, so every later line can dereference mwinp
      // without a check. Unlike ApplyLayoutDefaults, this path also logs why it returned false.
      if(mwinp == null)
      {
         Log2.Error("No mwinp");
         return false;
      }

      // Every step below goes through mwinp.Textures, so without this guard the first registration
      // call would throw a NullReferenceException instead of returning false. No partial skin is
      // built in this case, because nothing has been touched yet.
      if(mwinp.Textures == null)
      {
         Log2.Error("No mwin textures");
         return false;
      }

      // tidy pathSep
      if(pathSep != null && !pathSep.EndsWith("\\") && !pathSep.EndsWith("/"))
      {
         // Makes the prefix end in a separator so it can be joined directly to the atlas file
         // name. For example, "skins" becomes "skins/" and gives "skins/Buttons.png", while
         // "skins/" or "skins\\" stay as they are. A null prefix is left null, and C# string
         // concatenation treats null as empty, so the atlas path is then just "Buttons.png".
         pathSep += "/";
      }

      // Collects the outcome of every step. Each failure below logs and clears this flag but does
      // not return, so one bad button does not stop the rest from loading. The method reports true
      // only if no checked call failed.
      bool ret = true;

      // Buttons atlas texture
      if(!mwinp.Textures.AddTextureSource("Buttons", pathSep+ButtonAssetNames.ButtonsImageFile,
        true, ManagedTexture.TextureAlphaMode.RequireAlpha)
      ) {
         // The atlas is stored under the key "Buttons", and every later create or add call in this
         // method names that same key as its image source. If the key string is renamed here, it
         // must change in all of those calls too. A failure here is logged and loading goes on
         // with the buttons.
         Log2.Error("Could not load texture 'BUTTONS'");
         ret = false;
      } // eof Buttons texture

      // Back1
      if(mwinp.Textures.CreateTextureButton("Back1", "Buttons",
        new TexCoords(.003f, .003f, .247f, .247f), "",
        new TexCoords(0f, 0f, 0f, 0f), "", new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Back1'");
         ret = false;
      } // if texbut not set
      // Slicing is looked up by the name just given to CreateTextureButton, so the two strings
      // must match exactly. The arguments follow one shape throughout this method: a whole number
      // and two floats, then another whole number and two floats. Back1 and Back1NoHead pass
      // identical values except the last one, 5.7 here against 5 there.
      if(!mwinp.Textures.SetButtonSlicing("Back1",
        2, .09f,9f, 2, .088f, 5.7f)
      ) {
         Log2.Error("Could not set texbut draw style 'Back1'");
         ret = false;
      } // if cannot set slicing
      // Margins take three floats. In every SetButtonMargins call in this method the second and
      // third values are equal, as with 4 and 4 here, so a change to one of them normally goes
      // with the other.
      if(!mwinp.Textures.SetButtonMargins("Back1",
        8f, 4f, 4f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Back1'");
         ret = false;
      } // if cannot set margins


      // Uses the same horizontal range as Back1 but starts at .057 instead of .003 in the second
      // coordinate. This leaves out a strip about .054 of the atlas deep at that edge. StdBackMain
      // later takes almost the same rectangle, .057 to .246.
      if(mwinp.Textures.CreateTextureButton( "Back1NoHead", "Buttons", 
        new TexCoords(.003f, .057f, .247f, .2456f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Back1NoHead'");
         ret = false;
      } // if texbut not set
      // Matches Back1's slicing except the final value, 5 instead of 5.7. The last value is the
      // one tied to the second axis, where this rectangle is shorter than Back1's.
      if(!mwinp.Textures.SetButtonSlicing("Back1NoHead",
        2, .09f,9f, 2, .088f, 5f)
      ) {
         Log2.Error("Could not set texbut draw style 'Back1NoHead'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Back1NoHead",
        8f, 4f, 4f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Back1NoHead'");
         ret = false;
      } // if cannot set margins


      // Back2
      if(mwinp.Textures.CreateTextureButton("Back2", "Buttons",
        new TexCoords(.256f, .0035f, .495f, .2445f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         // Each error text quotes the button name, so a log line shows which of the many
         // near-identical blocks failed. When copying a block for a new button, the quoted name is
         // one of the strings to update.
         Log2.Error("Could not load texbut 'Back2'");
         ret = false;
      } // if texbut not set
      // Back2 passes the same three values for both halves of the slicing, 2, .18 and 12. It is
      // the only named button here with fully symmetric slicing apart from those whose values are
      // all zero.
      if(!mwinp.Textures.SetButtonSlicing("Back2", 
        2, .18f,12f, 2,.18f,12f)
      ) {
         Log2.Error("Could not set texbut draw style 'Back2'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Back2",
        4f, 2f, 2f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Back2'");
         ret = false;
      } // if cannot set margins

      // Back3
      if(mwinp.Textures.CreateTextureButton("Back3", "Buttons",
        new TexCoords(.0f,.002f, .2485f, .248f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         // Back3's rectangle, .0 to .2485 by .002 to .248, covers nearly the same atlas area as
         // Back1's .003 to .247. What sets Back3 apart is its smaller slicing values and the grey
         // tint applied below.
         Log2.Error("Could not load texbut 'Back3'");
         ret = false;
      } // if texbut not set
      if(!mwinp.Textures.SetButtonSlicing("Back3",
        2, .073f, 6.3f, 2,.068f,4.1f)
      ) {
         Log2.Error("Could not set texbut draw style 'Back3'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Back3",
        4f, 2f, 2f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Back3'");
         ret = false;
      } // if cannot set margins


      // colour 'Back3' to 60% grey
      if(!mwinp.Textures.SetButtonStateRgba("Back3", ButtonState2.Normal,
        .597f, .597f, .597f, 1f))
      {
         // Only the Normal state of Back3 gets a colour in this method; Hover, Pressed and
         // Disabled are not set here. A failure to tint still leaves the button created, and only
         // clears ret.
         Log2.Error("Could not set colour 'Back3'");
         ret = false;
      } // if setcolour not ok


      // Back4
      if(mwinp.Textures.CreateTextureButton("Back4", "Buttons",
        new TexCoords(.649f,.774f,.7265f,.8506f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Back4'");
         ret = false;
      } // if texbut not set
      // Back4's rectangle, .649 to .7265 by .774 to .8506, is almost exactly Black's, .649 to .726
      // by .774 to .851. The two differ in slicing: .4 and 14 then .3 and 12 here, against .08 and
      // 3 then .09 and 3 for Black. StdBlack later reuses Black's rectangle.
      if(!mwinp.Textures.SetButtonSlicing("Back4",
        2,.4f, 14f, 2, .3f, 12f)
      ) {
         Log2.Error("Could not set texbut draw style 'Back4'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Back4",
        .0f, .0f, .0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Back4'");
         ret = false;
      } // if cannot set margins

      // Black
      if(mwinp.Textures.CreateTextureButton("Black", "Buttons",
        new TexCoords(.649f,.774f,.726f,.851f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Black'");
         ret = false;
      } // if texbut not set
      // Black and Back4 both zero all three margins. The slicing values here are the only thing
      // besides the rectangle that distinguish it from Back4.
      if(!mwinp.Textures.SetButtonSlicing("Black",
        2,.08f,3f, 2,.09f, 3f)
      ) {
         Log2.Error("Could not set texbut draw style 'Black'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Black",
        .0f, .0f, .0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Black'");
         ret = false;
      } // if cannot set margins

      // Black2
      if(mwinp.Textures.CreateTextureButton("Black2", "Buttons",
        new TexCoords(.6615f,.784f,.7105f,.841f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Black2'");
         ret = false;
      } // if texbut not set
      // Black2's rectangle, .6615 to .7105 by .784 to .841, lies inside Black's. Its slicing
      // passes counts of 1 with every float at zero, a pattern this method also uses for
      // StdLeftArrow's first half and for StdOverlayMenu.
      if(!mwinp.Textures.SetButtonSlicing("Black2", 
        1, .0f,.0f, 1, .0f, .0f) 
      ) {
         Log2.Error("Could not set texbut draw style 'Black2'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Black2",
        .0f, .0f, .0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Black2'");
         ret = false;
      } // if cannot set margins


      // "Box"
      if(mwinp.Textures.CreateTextureButton("Box", "Buttons",
        new TexCoords(.0045f, .004f, .2453f, .2455f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Box'");
         ret = false;
      } // if texbut not set
      // Box's rectangle, .0045 to .2453 by .004 to .2455, again sits in the top-left region that
      // Back1 and Back3 use. Only the slicing, .061 and 3.2 then .065 and 3, and its zero margins
      // set it apart.
      if(!mwinp.Textures.SetButtonSlicing("Box",
        2,.061f,3.2f, 2, .065f, 3f) 
      ) {
         Log2.Error("Could not set texbut draw style 'Box'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Box", 
        .0f,.0f,.0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Box'");
         ret = false;
      } // if cannot set margins


      // "Heading"
      if(mwinp.Textures.CreateTextureButton("Heading", "Buttons",
        new TexCoords(.001f,.3145f,.249f,.369f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Heading'");
         ret = false;
      } // if texbut not set
      // Heading slices with a count of 2 on the first half and 1 on the second. Its rectangle,
      // starting at .3145 in the second coordinate, is nearly the one StdBackHeading and
      // StdWinTitle take later, at .313 and .318.
      if(!mwinp.Textures.SetButtonSlicing("Heading", 
        2, .04f, 3f, 1, .18f, 3f)
      ) {
         Log2.Error("Could not set texbut draw style 'Heading'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Heading", 
        .0f, .0f, .0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Heading'");
         ret = false;
      } // if cannot set margins


      // "HorzLine"
      if(mwinp.Textures.CreateTextureButton("HorzLine", "Buttons",
        new TexCoords(.7835f,.7755f,.843f,.851f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'HorzLine'");
         ret = false;
      } // if texbut not set
      // HorzLine reverses Heading's pattern, a count of 1 first and 2 second. Its atlas rectangle,
      // .7835 to .843 by .7755 to .851, lies in the same small region as Black, StdWhite and
      // StdProgress.
      if(!mwinp.Textures.SetButtonSlicing("HorzLine",
        1,.43f,19f, 2, .03f, 1f)
      ) {
         Log2.Error("Could not set texbut draw style 'HorzLine'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("HorzLine",
        .0f,.0f,.0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'HorzLine'");
         ret = false;
      } // if cannot set margins
      // An alpha of .303 makes this line mostly transparent, while red, green and blue stay at
      // full 1. It is the only named button here tinted through alpha alone.
      if(!mwinp.Textures.SetButtonStateRgba("HorzLine", ButtonState2.Normal,
        1f, 1f, 1f, .303f))
      {
         Log2.Error("Could not set colour 'HorzLine'");
         ret = false;
      } // if setcolour not ok


      // "Main"
      if(mwinp.Textures.CreateTextureButton("Main", "Buttons",
        new TexCoords(.752f, .005f, .998f, .058f), "Buttons",
        new TexCoords(.752f, .0675f, .998f, .1205f), "Buttons", new TexCoords(.752f, .13f, .998f, .183f),
        "Buttons", new TexCoords(.752f, .1925f, .998f, .246f)
      ) == null){
         Log2.Error("Could not load texbut 'Main'");
         ret = false;
      } // if texbut not set
      // Main is the first named button given four distinct images. They share the horizontal range
      // .752 to .998 and are stacked at steps of .0625: .005, .0675, .13 and .1925. Each is about
      // .053 deep, for example .058 minus .005. StdPushButton later takes nearly the same four
      // rectangles.
      if(!mwinp.Textures.SetButtonSlicing("Main", 
        2, .11f,6f, 2,.28f,4f)
      ) {
         Log2.Error("Could not set texbut draw style 'Main'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Main", 
        6f, 1.75f, 1.75f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Main'");
         ret = false;
      } // if cannot set margins
      // normal colour 87% grey
      if(!mwinp.Textures.SetButtonStateRgba("Main", ButtonState2.Normal,
        .874f, .874f, .874f, 1f))
      {
         // Main gets a Normal colour of .874 and a Pressed colour of .81 below, so pressing
         // darkens it slightly. StdPushButton is given exactly these two values, so the two stay
         // matched only if both are edited together.
         Log2.Error("Could not set colour 'Main'");
         ret = false;
      } // if setcolour not ok
      // pressed colour 81% grey
      if(!mwinp.Textures.SetButtonStateRgba("Main", ButtonState2.Pressed,
        .81f, .81f, .81f, 1f))
      {
         Log2.Error("Could not set colour 'Main'");
         ret = false;
      } // if setcolour not ok

      // "Panel"
      if(mwinp.Textures.CreateTextureButton("Panel", "Buttons",
        new TexCoords(.501f, .375f, .749f, .436f), "Buttons",
        new TexCoords(.502f, .313f, .749f, .374f), "Buttons",
        new TexCoords(.501f, .44f, .749f, .499f), "Buttons",
        new TexCoords(.501f, .375f, .749f, .436f)
      ) == null){
         // Panel's first and fourth images are the same rectangle, .375 to .436. Its second and
         // third are the strips just above and below it, starting at .313 and .44.
         Log2.Error("Could not load texbut 'Panel'");
         ret = false;
      } // if texbut not set
      // Panel's slicing, 2, .04 and 4 then 2, .07 and 2, differs from StdPanel's later 2, .09 and
      // 6 then 1, .18 and 3, even though both take images from the same column of the atlas.
      if(!mwinp.Textures.SetButtonSlicing("Panel",
        2, .04f, 4f, 2, .07f, 2f)) 
      {
         Log2.Error("Could not set texbut draw style 'Panel'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Panel",
        2f, 1.8f, 1.8f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Panel'");
         ret = false;
      } // if cannot set margins
      // disabled colour 47% grey
      if(!mwinp.Textures.SetButtonStateRgba("Panel", 
        ButtonState2.Disabled, 0.475f, 0.475f, 0.475f, 1f)
      ) {
         // Only Panel's Disabled state is tinted here, to .475. StdPanel later gets the same
         // Disabled value, so a change to the disabled look means editing both.
         Log2.Error("Could not set colour 'Panel'");
         ret = false;
      } // if setcolour not ok


      // "Start"
      if(mwinp.Textures.CreateTextureButton("Start", "Buttons",
        new TexCoords(.879f,.752f,.997f,.87f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         Log2.Error("Could not load texbut 'Start'");
         ret = false;
      } // if texbut not set
      // Start passes a second count of 0 with zero floats, so only the first half of its slicing
      // carries values. Its image is a roughly square cell, .879 to .997 by .752 to .87.
      if(!mwinp.Textures.SetButtonSlicing("Start",
        2, .12f, 3f,  0, 0f,0f)
      ) {
         Log2.Error("Could not set texbut draw style 'Start'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Start",
        0f, 0f, 0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Start'");
         ret = false;
      } // if cannot set margins

      // "Title"
      if(mwinp.Textures.CreateTextureButton("Title", "Buttons",
        new TexCoords(.001f,.254f,.249f,.31f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         // Title's rectangle, .254 to .31 in the second coordinate, sits directly above Heading's,
         // which starts at .3145. Its slicing, .18 and 12 then .25 and 5, is far larger than
         // Heading's.
         Log2.Error("Could not load texbut 'Title'");
         ret = false;
      } // if texbut not set
      if(!mwinp.Textures.SetButtonSlicing("Title",
        2, .18f, 12f, 2, .25f, 5f)
      ) {
         Log2.Error("Could not set texbut draw style 'Title'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("Title",
        4f, 2f, 2f)
      ) {
         Log2.Error("Could not set texbut draw extra 'Title'");
         ret = false;
      } // if cannot set margins


      // "TitleInv"
      if(mwinp.Textures.CreateTextureButton("TitleInv", "Buttons",
        new TexCoords(.02f, .311f, .23f, .251f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      ) == null){
         // TitleInv gives .311 as the first second-axis value and .251 as the second. This is the
         // reverse of the low-to-high order used by every other rectangle in this method, and
         // these bounds span about Title's range.
         Log2.Error("Could not load texbut 'TitleInv'");
         ret = false;
      } // if texbut not set
      // TitleInv passes 0 for both counts; its first margin is .001 and the other two are zero.
      if(!mwinp.Textures.SetButtonSlicing("TitleInv",
        0, .04f, 3f, 0, 0f,0f)
      ) {
         Log2.Error("Could not set texbut draw style 'TitleInv'");
         ret = false;
      } // if cannot set slicing
      if(!mwinp.Textures.SetButtonMargins("TitleInv",
        .001f, 0f, 0f)
      ) {
         Log2.Error("Could not set texbut draw extra 'TitleInv'");
         ret = false;
      } // if cannot set margins


      // standard buttons

      // StdWinBack
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton0);
      // Standard slots StandardButton0 through StandardButton34 are each filled once, in order,
      // with 35 in all. Every slot is cleared just before it is filled. The name passed here,
      // "StdWinBack", is the key the following slicing and margin calls use. Colour calls instead
      // address the slot enum, so renaming one of the two identifiers does not affect the other.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton0, "StdWinBack", "Buttons",
        new TexCoords(.001f, .001f,.249f, .249f), "", 
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdWinBack'");
         ret = false;
      } // if new set not ok
      // These exact slicing values, 2, .1 and 6 then 2, .14 and 6, and the margins 4, 2 and 2
      // below, reappear for StdButtonBack2. Its rectangle is also identical to this one.
      if(!mwinp.Textures.SetButtonSlicing("StdWinBack", 2,.1f,6f,2,.14f,6f)) {
         Log2.Error("Could not set draw style 'StdWinBack'");
         ret = false;
      } // if draw style not set
      if(!mwinp.Textures.SetButtonMargins("StdWinBack", 4f,2f,2f)) {
         Log2.Error("Could not set draw extra 'StdWinBack'");
         ret = false;
      } // if draw extra not set

      // StdWinTitle
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton1);
      // StdWinTitle's rectangle, .001 to .249 by .318 to .369, overlaps Heading's. It uses its own
      // slicing, .04 and 5 then .1 and 3, and margins of 4, 0 and 0.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton1, "StdWinTitle", "Buttons",
        new TexCoords(.001f, .318f,.249f, .369f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdWinTitle'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing( "StdWinTitle", 2, .04f,5f,2, .1f, 3f)) {
         Log2.Error("Could not set draw style 'StdWinTitle'");
         ret = false;
      }  // if not set
      if(!mwinp.Textures.SetButtonMargins("StdWinTitle", 4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdWinTitle'");
         ret = false;
      } // if not set

      // StdButtonHide
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton2);
      // All four image slots of StdButtonHide hold the same rectangle. Any visible difference
      // between its states therefore comes from the Normal, Pressed and Disabled colours set
      // below. No Hover colour is set for it in this method.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton2, "StdButtonHide", "Buttons",
        new TexCoords(.001f, .438f,.249f, .498f), "Buttons",
        new TexCoords(.001f, .438f,.249f, .498f), "Buttons",
        new TexCoords(.001f, .438f,.249f, .498f), "Buttons",
        new TexCoords(.001f, .438f,.249f, .498f)
      )) {
         Log2.Error("Could not load 'StdButtonHide'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdButtonHide", 2, .09f,6f, 0, 0f,0f)) {
         Log2.Error("Could not set draw style 'StdButtonHide'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdButtonHide", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdButtonHide'");
         ret = false;
      } // if not set
      // A Normal tint of .865 grey. In every standard-button colour call the alpha is 1, so these
      // grey values only dim the image and never fade it.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton2, ButtonState2.Normal, 
        .865f, .865f, .865f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.ButtonHide'.");
         ret = false;
      } // if cannot set normal colour
      // The Pressed colour, .974, .962 and 1, is the one colour here with unequal channels. Blue
      // is highest, so pressing gives a faint tint instead of a grey shift, and it is lighter than
      // the Normal .865.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton2, ButtonState2.Pressed, 
        .974f, .962f, 1f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.ButtonHide'.");
         ret = false;
      } // if cannot set pressed colour
      // A Disabled tint of .452, about half the brightness of Normal. This follows the same
      // darker-when-disabled pattern as the arrows and scroll buttons below.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton2, ButtonState2.Disabled, 
        .452f, .452f, .452f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.ButtonHide'.");
         ret = false;
      } // if cannot set disabled colour

      // StdButtonBack
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton3);
      // StdButtonBack reuses the exact rectangle of StdWinBack but slices it with .09 and 5 then
      // .09 and 3, and passes zero margins. The two slots therefore draw the same atlas area
      // differently.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton3, "StdButtonBack",
        "Buttons", new TexCoords(.001f, .001f, .249f, .249f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdButtonBack'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdButtonBack", 2,.09f,5f,2,.09f,3f)) {
         Log2.Error("Could not set draw style 'StdButtonBack'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdButtonBack", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdButtonBack'");
         ret = false;
      } // if not set

      // StdButtonBack2
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton4);
      // StdButtonBack2 repeats StdWinBack's rectangle, slicing and margins value for value, but in
      // its own slot and under its own name. Editing one leaves the other unchanged.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton4, "StdButtonBack2",
        "Buttons", new TexCoords(.001f, .001f, .249f, .249f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdButtonBack2'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing(
        "StdButtonBack2",2,.1f,6f,2,.14f,6f)
      ) {
         Log2.Error("Could not set draw style 'StdButtonBack2'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdButtonBack2", 4f,2f,2f)) {
         Log2.Error("Could not set draw extra 'StdButtonBack2'");
         ret = false;
      } // if not set

      // StdLeftArrow
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton5);
      // The left-arrow image is repeated in all four slots. Unlike StdUpArrow and StdDownArrow, it
      // gets a colour for each of the four states below, so state changes show up only as
      // brightness.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton5, "StdLeftArrow",
        "Buttons", new TexCoords(.502f, .882f, .618f, .994f), "Buttons",
        new TexCoords(.502f, .882f, .618f, .994f), "Buttons",
        new TexCoords(.502f, .882f, .618f, .994f), "Buttons",
        new TexCoords(.502f, .882f, .618f, .994f)
      )) {
         Log2.Error("Could not load 'StdLeftArrow'");
         ret = false;
      } // if new set not ok
      // Passes a count of 1 with zero floats, then a count of 0. StdRightArrow uses the same
      // values, so the two arrows are sliced alike.
      if(!mwinp.Textures.SetButtonSlicing("StdLeftArrow", 1, .0f,.0f,0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdLeftArrow'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdLeftArrow", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdLeftArrow'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton5, ButtonState2.Normal,
        .829f, .829f, .829f, 1f)
      ) {
         // Each colour failure in the arrow and scroll blocks logs and clears ret on a single
         // line, like the multi-line blocks elsewhere. The message quotes a name of the form
         // 'Textures.StdTex.LeftArrow', which differs from the registration name "StdLeftArrow".
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.LeftArrow'."); ret = false;
      } // if cannot set normal colour
      // Hover sets the arrow to full white, the brightest of its four states: Normal .829, Hover
      // 1, Pressed .846 and Disabled .558.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton5, ButtonState2.Hover,
        1f,1f,1f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.LeftArrow'."); ret = false;
      } // if cannot set hover colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton5, ButtonState2.Pressed,
        .846f, .846f,.846f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.LeftArrow'."); ret = false;
      } // if cannot set pressed colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton5, ButtonState2.Disabled,
        .558f, .558f,.558f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.LeftArrow'."); ret = false;
      } // if cannot set disabled colour

      // StdRightArrow
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton6);
      // The right-arrow rectangle, .631 to .748, sits beside the left arrow's .502 to .618, with
      // the same second-axis range .882 to .994. Its tints are close to the left arrow's but not
      // equal: Normal .883 against .829, Pressed .892 against .846, Disabled .533 against .558.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton6, "StdRightArrow",
        "Buttons", new TexCoords(.631f, .882f, .748f, .994f), "Buttons",
        new TexCoords(.631f, .882f, .748f, .994f), "Buttons",
        new TexCoords(.631f, .882f, .748f, .994f), "Buttons",
        new TexCoords(.631f, .882f, .748f, .994f)
      )) {
         Log2.Error("Could not load 'StdRightArrow'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdRightArrow", 1, .0f,.0f, 0, 0f,0f)) {
         Log2.Error("Could not set draw style 'StdRightArrow'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdRightArrow", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdRightArrow'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton6, ButtonState2.Normal,
        .883f,.883f,.883f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.RightArrow'."); ret = false;
      } // if cannot set normal colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton6, ButtonState2.Hover,
        1f,1f,1f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.RightArrow'."); ret = false;
      } // if cannot set hover colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton6, ButtonState2.Pressed,
        .892f,.892f,.892f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.RightArrow'."); ret = false;
      } // if cannot set pressed colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton6, ButtonState2.Disabled,
        .533f, .533f,.533f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.RightArrow'."); ret = false;
      } // if cannot set disabled colour

      // StdUpArrow
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton7);
      // StdUpArrow fills only the first image slot, passes all-zero slicing and sets no state
      // colours. It therefore keeps whatever tint the manager already gives that slot.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton7, "StdUpArrow",
        "Buttons", new TexCoords(.751f, .876f, .874f, .999f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdUpArrow'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdUpArrow", 0, .0f,.0f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdUpArrow'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdUpArrow", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdUpArrow'");
         ret = false;
      } // if not set

      // StdDownArrow
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton8);
      // The down-arrow cell, .876 to .999 on both axes, is the square next to the up arrow's .751
      // to .874 on the first axis. Both share the range .876 to .999 on the second axis.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton8, "StdDownArrow",
        "Buttons", new TexCoords(.876f,.876f, .999f,.999f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdDownArrow'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdDownArrow", 0, .0f,.0f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdDownArrow'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdDownArrow", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdDownArrow'");
         ret = false;
      } // if not set

      // StdScrollButton
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton9);
      // StdScrollButton repeats one rectangle, .506 to .619 by .504 to .563, in all four slots, so
      // its states differ only through the three colours set below.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton9, "StdScrollButton",
        "Buttons", new TexCoords(.506f, .504f, .619f, .563f), "Buttons",
        new TexCoords(.506f, .504f, .619f, .563f), "Buttons",
        new TexCoords(.506f, .504f, .619f, .563f), "Buttons",
        new TexCoords(.506f, .504f, .619f, .563f)
      )) {
         Log2.Error("Could not load 'StdScrollButton'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdScrollButton", 0,.0f,.0f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdScrollButton'");
         ret = false;
      } // if not set
      // The zero first margin with .5 for the other two is the smallest non-zero margin set here.
      // It follows the same equal second-and-third rule as every other margin call.
      if(!mwinp.Textures.SetButtonMargins("StdScrollButton", 0f,.5f, .5f)) {
         Log2.Error("Could not set draw extra 'StdScrollButton'");
         ret = false;
      } // if not set
      // Normal .933, Pressed .907 and Disabled .716 are close together, so the scroll thumb
      // changes only a little between states. No Hover colour is set.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton9, ButtonState2.Normal,
        .933f,.933f,.933f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.ScrollButton'."); ret = false;
      } // if cannot set normal colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton9, ButtonState2.Pressed,
        .907f,.907f,.907f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.ScrollButton'."); ret = false;
      } // if cannot set pressed colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton9, ButtonState2.Disabled,
        .716f,.716f,.716f,1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.ScrollButton'."); ret = false;
      } // if cannot set disabled colour

      // StdScrollBack
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton10);
      // StdScrollBack is the only entry here that fills the first and fourth image slots with the
      // same rectangle and leaves the second and third empty. Its only tint is Disabled, .443.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton10, "StdScrollBack",
        "Buttons", new TexCoords(.501f, .128f, .749f, .185f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"Buttons",
        new TexCoords(.501f, .128f, .749f, .185f)
      )) {
         Log2.Error("Could not load 'StdScrollBack'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdScrollBack", 2, .08f,6f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdScrollBack'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdScrollBack", 2.5f, .75f, .75f)) {
         Log2.Error("Could not set draw extra 'StdScrollBack'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton10, ButtonState2.Disabled, 
        .443f,.443f,.443f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.ScrollBack'."); ret = false;
      } // if cannot set disabled colour

      // StdVScrollButton
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton11);
      // StdVScrollButton reverses the horizontal pattern, with a count of 0 on the first half and
      // 2, .15 and 4 on the second. This matches an image taller than it is wide: .628 to .682 by
      // .508 to .616.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton11, "StdVScrollButton",
        "Buttons", new TexCoords(.628f, .508f, .682f, .616f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdVScrollButton'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdVScrollButton", 0, .0f,.0f, 2,.15f,4f)) {
         Log2.Error("Could not set draw style 'StdVScrollButton'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdVScrollButton", 0f,0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdVScrollButton'");
         ret = false;
      } // if not set

      // StdVScrollBack
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton12);
      // The vertical track uses a narrow, tall rectangle, .688 to .746 by .507 to .747.
      // StdTabPanelVertDiv later uses almost the same area, .691 to .743 by .508 to .745. Its
      // slicing puts all values on the second half, 2, .14 and 13.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton12, "StdVScrollBack",
        "Buttons", new TexCoords(.688f, .507f, .746f, .747f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdVScrollBack'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdVScrollBack", 0, .0f,.0f, 2,.14f,13f)) {
         Log2.Error("Could not set draw style 'StdVScrollBack'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdVScrollBack", 2f, .65f, .65f)) {
         Log2.Error("Could not set draw extra 'StdVScrollBack'");
         ret = false;
      } // if not set

      // StdListOpenMain
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton13);
      // StdListOpenTop, StdListOpenMain and StdListOpenBot share the horizontal range .001 to
      // .249. They split the second axis into Top .001 to .024, Main .025 to .226 and Bot .22 to
      // .248.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton13, "StdListOpenMain",
        "Buttons", new TexCoords(.001f, .025f, .249f, .226f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdListOpenMain'");
         ret = false;
      } // if new set not ok
      // The three list-open pieces and StdListOpenSel all slice with 2, .08 and 4 then a zero
      // count. Only the margins differ: 4, 0 and 0 for the three pieces, all zero for
      // StdListOpenSel.
      if(!mwinp.Textures.SetButtonSlicing("StdListOpenMain", 2, .08f,4f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdListOpenMain'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdListOpenMain", 4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdListOpenMain'");
         ret = false;
      } // if not set

      // StdListOpenTop
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton14);
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton14, "StdListOpenTop",
        "Buttons", new TexCoords(.001f, .001f, .249f, .024f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdListOpenTop'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdListOpenTop", 2, .08f,4f, 0,0f, 0f)) {
         Log2.Error("Could not set draw style 'StdListOpenTop'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdListOpenTop", 4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdListOpenTop'");
         ret = false;
      } // if not set

      // StdListOpenBot
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton15);
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton15, "StdListOpenBot",
        "Buttons", new TexCoords(.001f, .22f, .249f, .248f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdListOpenBot'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdListOpenBot", 2, .08f,4f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdListOpenBot'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdListOpenBot", 4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdListOpenBot'");
         ret = false;
      } // if not set

      // StdListOpenSel
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton16);
      // StdListOpenSel's rectangle, .501 to .749 by .445 to .494, lies within Panel's third image,
      // .501 to .749 by .44 to .499. It takes no colours here.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton16, "StdListOpenSel",
        "Buttons", new TexCoords(.501f, .445f, .749f, .494f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdListOpenSel'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdListOpenSel", 2, .08f,4f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdListOpenSel'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdListOpenSel",0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdListOpenSel'");
         ret = false;
      } // if not set

      // StdCheckButton
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton17);
      // The check and uncheck images sit side by side on the same second-axis range, .563 to .624.
      // Uncheck spans .499 to .562 and check spans .561 to .625 on the first axis. Both use
      // all-zero slicing and margins.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton17, "StdCheckButton",
        "Buttons", new TexCoords(.561f, .563f, .625f, .624f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdCheckButton'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdCheckButton", 0, .0f,.0f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdCheckButton'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdCheckButton", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdCheckButton'");
         ret = false;
      } // if not set

      // StdUnCheckButton
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton18);
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton18,
        "StdUnCheckButton",
        "Buttons", new TexCoords(.499f, .563f, .562f, .624f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdUnCheckButton'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdUnCheckButton", 0, .0f,.0f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdUnCheckButton'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdUnCheckButton", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdUnCheckButton'");
         ret = false;
      } // if not set

      // StdTabPanelHeading
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton19);
      // The tab heading repeats one rectangle in all four slots and sets only a Disabled tint of
      // .69, so Normal, Hover and Pressed look the same unless the manager already tints them.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton19,
        "StdTabPanelHeading",
        "Buttons", new TexCoords(.015f, .267f, .234f, .296f), "Buttons",
        new TexCoords(.015f, .267f, .234f, .296f), "Buttons",
        new TexCoords(.015f, .267f, .234f, .296f), "Buttons",
        new TexCoords(.015f, .267f, .234f, .296f)
      )) {
         Log2.Error("Could not load 'StdTabPanelHeading'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdTabPanelHeading" , 2, .18f,12f, 0, 0f,0f)) {
         Log2.Error("Could not set draw style 'StdTabPanelHeading'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdTabPanelHeading", 4f, 0f,0f)) {
         Log2.Error("Could not set draw extra 'StdTabPanelHeading'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton19,ButtonState2.Disabled,
        .69f, .69f, .69f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TabPanelHeading'.");
         ret = false;
      } // if cannot set disabled colour

      // StdTabPanelVertDiv
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton20);
      // The divider keeps red, green and blue at 1 and sets alpha to .339. Like HorzLine, it shows
      // as a faint translucent line instead of a darkened image.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton20,
        "StdTabPanelVertDiv",
        "Buttons", new TexCoords(.691f, .508f, .743f, .745f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdTabPanelVertDiv'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdTabPanelVertDiv", 0, .0f,.0f, 1,.21f, 4f)) {
         Log2.Error("Could not set draw style 'StdTabPanelVertDiv'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdTabPanelVertDiv", .0f, .0f, .0f)) {
         Log2.Error("Could not set draw extra 'StdTabPanelVertDiv'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton20,
        ButtonState2.Normal, 1f, 1f, 1f, .339f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TabPanelVertDiv'.");
         ret = false;
      } // if cannot set normal colour

      // StdTabPanelRowBack1
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton21);
      // RowBack1's rectangle, .32 to .369, nearly equals StdTabPanelRowSel's .317 to .37. The two
      // differ mainly in Normal tint, .545 here and full white for the selected row.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton21,
        "StdTabPanelRowBack1",
        "Buttons", new TexCoords(.501f, .32f, .749f, .369f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdTabPanelRowBack1'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdTabPanelRowBack1", 2,.18f,12f, 0,0f, 0f)) {
         Log2.Error("Could not set draw style 'StdTabPanelRowBack1'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdTabPanelRowBack1",4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdTabPanelRowBack1'");
         ret = false;
      } // if not set
      // Alternating rows are told apart only by tint and a slightly different rectangle: .545 here
      // and .727 for RowBack2, with .379 for the empty row.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton21,
        ButtonState2.Normal, 
        .545f, .545f, .545f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TabPanelRowBack1'.");
         ret = false;
      } // if cannot set normal colour

      // StdTabPanelRowBack2
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton22);
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton22,
        "StdTabPanelRowBack2",
        "Buttons", new TexCoords(.501f, .258f, .749f, .305f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdTabPanelRowBack2'");
         ret = false;
      } // if new set not ok
      // RowBack2 uses the slicing 2, .18 and 12 with a zero second count, as do the other tab-row
      // slots, StdTabPanelHeading and Back2's first half.
      if(!mwinp.Textures.SetButtonSlicing(
        "StdTabPanelRowBack2",2,.18f,12f, 0, 0f, 0f)
      ) {
         Log2.Error("Could not set draw style 'StdTabPanelRowBack2'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdTabPanelRowBack2", 4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdTabPanelRowBack2'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton22,
        ButtonState2.Normal, .727f, .727f, .727f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TabPanelRowBack2'.");
         ret = false;
      } // if cannot set normal colour

      // StdTabPanelRowSel
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton23);
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton23,
        "StdTabPanelRowSel",
        "Buttons", new TexCoords(.501f, .317f, .749f, .37f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdTabPanelRowSel'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdTabPanelRowSel", 2,.18f, 12f, 0, 0f, 0f)) {
         Log2.Error("Could not set draw style 'StdTabPanelRowSel'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdTabPanelRowSel", 4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdTabPanelRowSel'");
         ret = false;
      } // if not set
      // The selected row is tinted full white, the brightest of the four row slots, so it stands
      // out against .545, .727 and .379.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton23,
        ButtonState2.Normal, 1f,1f,1f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TabPanelRowSel'.");
         ret = false;
      } // if cannot set normal colour

      // StdTabPanelRowEmpty
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton24);
      // The empty-row image comes from a different atlas area, .02 to .212 by .027 to .089, in the
      // top-left region used by the window backs.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton24,
        "StdTabPanelRowEmpty",
        "Buttons", new TexCoords(.02f, .027f, .212f, .089f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdTabPanelRowEmpty'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdTabPanelRowEmpty", 2, .18f, 12f, 0, 0f, 0f)) {
         Log2.Error("Could not set draw style 'StdTabPanelRowEmpty'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdTabPanelRowEmpty", 4f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdTabPanelRowEmpty'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton24,
        ButtonState2.Normal,
        .379f, .379f, .379f, 1f
      )) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TabPanelRowEmpty'.");
         ret = false;
      } // if cannot set normal colour

      // StdBackHeading
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton25);
      // StdBackHeading's rectangle nearly matches Heading's, but its slicing counts are 2 and 2
      // with .04 and 3 then .18 and 3, where Heading's second count is 1.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton25, "StdBackHeading",
        "Buttons", new TexCoords(.001f, .313f, .249f, .369f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdBackHeading'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdBackHeading",2,.04f,3f,2,.18f,3f)) {
         Log2.Error("Could not set draw style 'StdBackHeading'");
         ret = false;
      } // if not set
      // A first margin of 4.025, with the other two at zero. StdBackMain below uses 4.011 in the
      // same place.
      if(!mwinp.Textures.SetButtonMargins("StdBackHeading", 4.025f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdBackHeading'");
         ret = false;
      } // if not set

      // StdBackMain
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton26);
      // StdBackMain's rectangle, .0 to .249 by .057 to .246, is nearly Back1NoHead's, but it is
      // sliced with .18 and 12 then .24 and 11 instead of Back1NoHead's smaller values.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton26, "StdBackMain",
        "Buttons", new TexCoords(.0f, .057f, .249f, .246f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdBackMain'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdBackMain",2,.18f,12f,2,.24f,11f)) {
         Log2.Error("Could not set draw style 'StdBackMain'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdBackMain",4.011f, 0f, 0f)) {
         Log2.Error("Could not set draw extra 'StdBackMain'");
         ret = false;
      } // if not set

      // StdPushButton
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton27);
      // StdPushButton's first three rectangles repeat Main's almost exactly. The fourth, .75 to 1
      // by .19 to .247, is slightly larger than Main's .752 to .998 by .1925 to .246.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton27, "StdPushButton",
        "Buttons", new TexCoords(.752f, .005f, .998f, .058f), "Buttons",
        new TexCoords(.752f, .068f, .998f, .121f), "Buttons",
        new TexCoords(.752f, .13f, .998f, .183f), "Buttons",
        new TexCoords(.75f, .19f, 1f, .247f)
      )) {
         Log2.Error("Could not load 'StdPushButton'");
         ret = false;
      } // if new set not ok
      // The slicing, .122 and 7.5 then .335 and 4.8, is larger than Main's .11 and 6 then .28 and
      // 4. So the two buttons share images and colours but are not sliced the same.
      if(!mwinp.Textures.SetButtonSlicing("StdPushButton", 2, .122f,7.5f,2,.335f,4.8f)) {
         Log2.Error("Could not set draw style 'StdPushButton'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdPushButton", 6f, 1.75f, 1.75f)) {
         Log2.Error("Could not set draw extra 'StdPushButton'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton27, ButtonState2.Normal,
        .874f, .874f, .874f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.PushButton'.");
         ret = false;
      } // if cannot set normal colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton27, ButtonState2.Pressed,
        .81f, .81f, .81f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.PushButton'.");
         ret = false;
      } // if cannot set pressed colour

      // StdTextEdit
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton28);
      // StdTextEdit's first, second and fourth slots hold the same rectangle, .25 to .311. Only
      // the third takes the strip directly below, .312 to .374.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton28, "StdTextEdit",
        "Buttons", new TexCoords(.503f, .25f, .746f, .311f), "Buttons",
        new TexCoords(.503f, .25f, .746f, .311f), "Buttons",
        new TexCoords(.503f, .312f, .746f, .374f), "Buttons",
        new TexCoords(.503f, .25f, .746f, .311f)
      )) {
         Log2.Error("Could not load 'StdTextEdit'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdTextEdit", 2, .04f,5f,2,.14f,5f)) {
         Log2.Error("Could not set draw style 'StdTextEdit'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdTextEdit", 0f,2f,2f)) {
         Log2.Error("Could not set draw extra 'StdTextEdit'");
         ret = false;
      } // if not set
      // Normal .837, Hover 1 and Disabled .625; no Pressed colour is set for the text field in
      // this method.
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton28, ButtonState2.Normal,
        .837f,.837f,.837f,1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TextEdit'.");
         ret = false;
      } // if cannot set normal colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton28, ButtonState2.Hover,
        1f,1f,1f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TextEdit'.");
         ret = false;
      } // if cannot set hover colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton28, ButtonState2.Disabled, 
        .625f,.625f,.625f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.TextEdit'.");
         ret = false;
      } // if cannot set disabled colour

      // StdChoice
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton29);
      // StdChoice follows StdTextEdit's layout: three slots at .377 to .436 and the third slot at
      // .439 to .498. Its tints cover Hover, .925, and Disabled, .543, but not Normal.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton29, "StdChoice",
        "Buttons", new TexCoords(.503f, .377f, .746f, .436f), "Buttons",
        new TexCoords(.503f, .377f, .746f, .436f), "Buttons",
        new TexCoords(.503f, .439f, .746f, .498f), "Buttons",
        new TexCoords(.503f, .377f, .746f, .436f)
      )) {
         Log2.Error("Could not load 'StdChoice'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdChoice", 2, .08f,8f,0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdChoice'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdChoice", 2f, 1.05f, 1.05f)) {
         Log2.Error("Could not set draw extra 'StdChoice'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton29, ButtonState2.Hover,
        .925f,.925f,.925f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.Choice'.");
         ret = false;
      } // if cannot set hover colour
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton29, ButtonState2.Disabled,
        .543f,.543f,.543f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.Choice'.");
         ret = false;
      } // if cannot set disabled colour

      // StdPanel
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton30);
      // StdPanel's second and third slots are the same strip, .442 to .496. In the named Panel
      // those two slots are different strips, so the two panels do not share their image sets.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton30, "StdPanel",
        "Buttons", new TexCoords(.503f, .379f, .746f, .434f), "Buttons",
        new TexCoords(.503f, .442f, .746f, .496f), "Buttons",
        new TexCoords(.503f, .442f, .746f, .496f), "Buttons",
        new TexCoords(.503f, .379f, .746f, .434f)
      )) {
         Log2.Error("Could not load 'StdPanel'");
         ret = false;
      } // if new set not ok
      // The second count here is 1, with .18 and 3. This is the only standard slot whose second
      // half has a count of 1 and non-zero floats.
      if(!mwinp.Textures.SetButtonSlicing("StdPanel", 2, .09f,6f,1,.18f,3f)) {
         Log2.Error("Could not set draw style 'StdPanel'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdPanel", 2f, 1.8f, 1.8f)) {
         Log2.Error("Could not set draw extra 'StdPanel'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetStandardButtonStateRgba(StandardButton.StandardButton30, ButtonState2.Disabled,
        .475f,.475f,.475f, 1f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdTex.Panel'.");
         ret = false;
      } // if cannot set disabled colour

      // StdBlack
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton31);
      // StdBlack takes exactly the same rectangle as the named Black button, .649 to .726 by .774
      // to .851. It slices with .08 and 1.2 on both halves instead of Black's 3.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton31, "StdBlack",
        "Buttons", new TexCoords(.649f, .774f, .726f, .851f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdBlack'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdBlack", 2,.08f,1.2f,2,.08f,1.2f)) {
         Log2.Error("Could not set draw style 'StdBlack'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdBlack", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdBlack'");
         ret = false;
      } // if not set

      // StdWhite
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton32);
      // StdWhite's square, .774 to .851 on both axes, has the same slicing and zero margins as
      // StdBlack. Only the atlas area differs between the two.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton32, "StdWhite",
        "Buttons", new TexCoords(.774f, .774f, .851f, .851f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdWhite'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdWhite", 2,.08f,1.2f,2,.08f,1.2f)) {
         Log2.Error("Could not set draw style 'StdWhite'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdWhite", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdWhite'");
         ret = false;
      } // if not set

      // StdProgress
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton33);
      // StdProgress's rectangle, .79 to .823 by .774 to .851, is a thin band inside StdWhite's
      // square. It slices with a count of 1 and zero floats first, then 2, .08 and 1.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton33, "StdProgress",
        "Buttons", new TexCoords(.79f, .774f, .823f, .851f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
      )) {
         Log2.Error("Could not load 'StdProgress'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdProgress", 1, .0f,.0f,2,.08f,1f)) {
         Log2.Error("Could not set draw style 'StdProgress'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdProgress", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdProgress'");
         ret = false;
      } // if not set

      // StdOutline
      mwinp.Textures.RemoveStandardButton(StandardButton.StandardButton34);
      // StdOutline repeats one .125 by .125 cell, starting at .75 and .25, in all four slots. It
      // takes the largest margins in this method, 12, 6 and 6.
      if(!mwinp.Textures.AddStandardButtonImages(StandardButton.StandardButton34, "StdOutline",
        "Buttons", new TexCoords(.75f, .25f, .875f, .375f), "Buttons",
        new TexCoords(.75f, .25f, .875f, .375f), "Buttons",
        new TexCoords(.75f, .25f, .875f, .375f), "Buttons",
        new TexCoords(.75f, .25f, .875f, .375f)
      )) {
         Log2.Error("Could not load 'StdOutline'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdOutline", 2,.228f,7.3f,2,.21f,5.3f)) {
         Log2.Error("Could not set draw style 'StdOutline'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdOutline", 12f,6f,6f)) {
         Log2.Error("Could not set draw extra 'StdOutline'");
         ret = false;
      } // if not set

      // overlays

      // StdOverlayMenu
      mwinp.Textures.RemoveOverlay(Overlay.Overlay0);
      // Overlays follow the standard-slot pattern: each numbered slot is cleared, filled under a
      // name, sliced and given margins by that name, and tinted by slot. Overlay0 through Overlay4
      // take .125 by .125 cells from the atlas corner: Settings at .0 and Menu at .125 on the row
      // from .875, Close at .25 on that row, and Prev and Next at .0 and .125 on the row from .75.
      if(!mwinp.Textures.AddOverlayImages(Overlay.Overlay0, 
        "StdOverlayMenu", "Buttons", new TexCoords(.125f,.875f,.25f,1f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
        )) {
         Log2.Error("Could not load 'StdOverlayMenu'");
         ret = false;
      } // if new set not ok
      // The menu overlay passes counts of 1 with zero floats, while the other four overlays pass 0
      // throughout.
      if(!mwinp.Textures.SetButtonSlicing("StdOverlayMenu", 
        1,.0f,.0f,1,.0f,.0f
      )) {
         Log2.Error("Could not set draw style 'StdOverlayMenu'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdOverlayMenu", 0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdOverlayMenu'");
         ret = false;
      } // if not set
      // The overlay alphas alternate between .803, for Menu and Close, and .797, for Settings,
      // Prev and Next. Red, green and blue stay at 1 in each.
      if(!mwinp.Textures.SetOverlayStateRgba(Overlay.Overlay0, ButtonState2.Normal,
        1f,1f,1f, .803f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdOverlay.Menu'.");
         ret = false;
      } // if cannot set normal colour

      // StdOverlaySettings
      mwinp.Textures.RemoveOverlay(Overlay.Overlay1);
      if(!mwinp.Textures.AddOverlayImages(Overlay.Overlay1, 
        "StdOverlaySettings", "Buttons", new TexCoords(.0f,.875f,.125f,1f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
        )) {
         Log2.Error("Could not load 'StdOverlaySettings'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdOverlaySettings", 
        0, 0f,0f, 0,0f,0f
      )) {
         Log2.Error("Could not set draw style 'StdOverlaySettings'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdOverlaySettings",0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdOverlaySettings'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetOverlayStateRgba(Overlay.Overlay1,
        ButtonState2.Normal, 1f,1f,1f, .797f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdOverlay.Settings'.");
         ret = false;
      } // if cannot set normal colour

      // StdOverlayClose
      mwinp.Textures.RemoveOverlay(Overlay.Overlay2);
      if(!mwinp.Textures.AddOverlayImages(Overlay.Overlay2, 
        "StdOverlayClose", "Buttons", new TexCoords(.25f,.875f,.375f,1f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
        )) {
         Log2.Error("Could not load 'StdOverlayClose'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdOverlayClose", 
        0, 0f,0f, 0,0f,0f
      )) {
         Log2.Error("Could not set draw style 'StdOverlayClose'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdOverlayClose",0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdOverlayClose'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetOverlayStateRgba(Overlay.Overlay2, ButtonState2.Normal,
        1f,1f,1f, .803f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdOverlay.Close'.");
         ret = false;
      } // if cannot set normal colour

      // StdOverlayPrev
      mwinp.Textures.RemoveOverlay(Overlay.Overlay3);
      if(!mwinp.Textures.AddOverlayImages(Overlay.Overlay3, 
        "StdOverlayPrev", "Buttons", new TexCoords(.0f,.75f,.125f,.875f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
        )) {
         Log2.Error("Could not load 'StdOverlayPrev'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdOverlayPrev", 0, 0f,0f, 0, 0f, 0f)) {
         Log2.Error("Could not set draw style 'StdOverlayPrev'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdOverlayPrev",0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdOverlayPrev'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetOverlayStateRgba(Overlay.Overlay3, ButtonState2.Normal,
        1f,1f,1f, .797f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdOverlay.Prev'.");
         ret = false;
      } // if cannot set normal colour

      // StdOverlayNext
      mwinp.Textures.RemoveOverlay(Overlay.Overlay4);
      if(!mwinp.Textures.AddOverlayImages(Overlay.Overlay4, 
        "StdOverlayNext", "Buttons", new TexCoords(.125f,.75f,.25f,.875f), "",
        new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f),"",new TexCoords(0f, 0f, 0f, 0f)
        )) {
         Log2.Error("Could not load 'StdOverlayNext'");
         ret = false;
      } // if new set not ok
      if(!mwinp.Textures.SetButtonSlicing("StdOverlayNext", 0, 0f,0f, 0,0f,0f)) {
         Log2.Error("Could not set draw style 'StdOverlayNext'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetButtonMargins("StdOverlayNext",0f,0f,0f)) {
         Log2.Error("Could not set draw extra 'StdOverlayNext'");
         ret = false;
      } // if not set
      if(!mwinp.Textures.SetOverlayStateRgba(Overlay.Overlay4, ButtonState2.Normal,
        1f,1f,1f, .797f)
      ) {
         Log2.Error("Could not set standard texbut colour 'Textures.StdOverlay.Next'.");
         ret = false;
      } // if cannot set normal colour

      // True only when every checked call above succeeded. No call is undone after a failure, so a
      // false result can leave the manager with some buttons and colours set and others not.
      return ret;
   } // eof LoadWindowSkin

   /// <summary>Put default layout measurements into the dimension sets of the passed mwinp.</summary>
   /// <param name="mwinp">The window manager whose settings are filled.</param>
   /// <returns>False if no window manager was given.</returns>
   public static bool ApplyLayoutDefaults(MessageWindowManager mwinp)
   {

      // Returns false silently for a missing manager. Unlike LoadWindowSkin, this method writes no
      // log line.
      if(mwinp == null)
      {
         return false;
      }

      // Switches the manager to dimension-set layout before any set is filled.
      mwinp.Settings.UseDimensionSets = true;
      // Selects index 0, the first of the five sets written below.
      mwinp.Settings.DimensionSetIndex = 0;

      // The sets are written by index 0 through 4, so DimensionSets must hold at least five
      // entries when this runs. Settings itself is used without a null check.
      var dims = mwinp.Settings.DimensionSets;

      // set 0
      dims[0].ButtonSize = 30f;
      // BackFillEdge's X and Y are written separately. Across the five sets X ranges from 50 to
      // 140 and Y from 22 to 50, with X larger than Y in each.
      dims[0].BackFillEdge.X = 50f;
      dims[0].BackFillEdge.Y = 22f;
      dims[0].BackFillPicMargin.X = 0f;
      dims[0].BackFillPicMargin.Y = 0f;
      // BackFillCorner is 60 in all five sets, so it does not vary with the chosen set.
      dims[0].BackFillCorner = 60f;
      dims[0].BackFillVertEdge = 20f;
      dims[0].BackFillMarginSpacerX = 4.5f;
      // Back1HeadingNameMarginY is 0 in all five sets.
      dims[0].Back1HeadingNameMarginY = 0f;
      dims[0].Back1HeadingMarginY = 7.1f;
      dims[0].Back1HeadHeightY = 12f;
      // Back1HeadHeightY equals Back1HeadMarginY in sets 0, 1, 2 and 4. Set 3 is the exception,
      // with 25 and 20.
      dims[0].Back1HeadMarginY = 12f;
      // Back2MarginX is 3 in all five sets, as are Back3HeightY, Back1HeadingLeftMarginX and
      // ImageMarginX.
      dims[0].Back2MarginX = 3f;
      dims[0].Back2HeightY = 14f;
      dims[0].TitleWidthX = 27.1f;
      dims[0].TitleExcessX = 12.3f;
      dims[0].Back1HeadWidthX = 24.8f;
      dims[0].Back1HeadingHeightY = 13.7f;
      dims[0].Back3WidthX = 17f;
      dims[0].Back3HeightY = 3f;
      dims[0].Back1HeadingLeftMarginX = 3f;
      dims[0].Back1HeadingLineHeightY = 12f;
      dims[0].Back1HeadingWidthX = 15.6f;
      dims[0].Back1HeadingRightMarginX = 3f;
      dims[0].Back1HeadingTextHeightY = 12f;
      dims[0].Back1HeadingBodyHeightY = 12f;
      dims[0].Back1HeadingIndentX = 1f;
      dims[0].Back1HeadingExcessY = 3f;
      dims[0].ImageMarginX = 3f;
      dims[0].DetailButtonHeight = 3f;
      // Single and double button-back margins are equal in sets 0, 1 and 3, at 30, 30 and 25. Sets
      // 2 and 4 widen the double margin, to 60 against 45 and 40 against 30.
      dims[0].SingleButtonBackMargin = 30f;
      dims[0].DoubleButtonBackMargin = 30f;
      dims[0].DoubleButtonBackMarginY = 3f;
      dims[0].ButtonBackMarginExtra = 5f;

      // set 1
      dims[1].ButtonSize = 50f;
      // Set 1 has a ButtonSize of 50 and the widest BackFillEdge.X, 140. The sizes do not rise
      // with the index: 30, 50, 55, 35 and 40 for sets 0 to 4.
      dims[1].BackFillEdge.X = 140f;
      dims[1].BackFillEdge.Y = 36f;
      dims[1].BackFillPicMargin.X = 2.5f;
      dims[1].BackFillPicMargin.Y = 1.5f;
      dims[1].BackFillCorner = 60f;
      dims[1].BackFillVertEdge = 45f;
      dims[1].BackFillMarginSpacerX = 10f;
      dims[1].Back1HeadingNameMarginY = 0f;
      dims[1].Back1HeadingMarginY = 2f;
      dims[1].Back1HeadHeightY = 30f;
      dims[1].Back1HeadMarginY = 30f;
      dims[1].Back2MarginX = 3f;
      dims[1].Back2HeightY = 27.1f;
      dims[1].TitleWidthX = 75f;
      dims[1].TitleExcessX = 40f;
      dims[1].Back1HeadWidthX = 30.1f;
      dims[1].Back1HeadingHeightY = 42.1f;
      dims[1].Back3WidthX = 30.2f;
      dims[1].Back3HeightY = 3f;
      dims[1].Back1HeadingLeftMarginX = 3f;
      dims[1].Back1HeadingLineHeightY = 23.2f;
      dims[1].Back1HeadingWidthX = 25.5f;
      dims[1].Back1HeadingRightMarginX = 5.8f;
      dims[1].Back1HeadingTextHeightY = 25.3f;
      dims[1].Back1HeadingBodyHeightY = 13.5f;
      dims[1].Back1HeadingIndentX = 5.7f;
      dims[1].Back1HeadingExcessY = 5.2f;
      dims[1].ImageMarginX = 3f;
      dims[1].DetailButtonHeight = 6f;
      dims[1].SingleButtonBackMargin = 30f;
      dims[1].DoubleButtonBackMargin = 30f;
      dims[1].DoubleButtonBackMarginY = 0f;
      dims[1].ButtonBackMarginExtra = 0f;

      // set 2
      dims[2].ButtonSize = 55f;
      // Set 2 has the largest ButtonSize, 55, and the tallest BackFillEdge.Y, 50.
      dims[2].BackFillEdge.X = 100f;
      dims[2].BackFillEdge.Y = 50f;
      dims[2].BackFillPicMargin.X = 1.7f;
      dims[2].BackFillPicMargin.Y = 1.8f;
      dims[2].BackFillCorner = 60f;
      dims[2].BackFillVertEdge = 50f;
      dims[2].BackFillMarginSpacerX = 5f;
      dims[2].Back1HeadingNameMarginY = 0f;
      dims[2].Back1HeadingMarginY = 6f;
      dims[2].Back1HeadHeightY = 30f;
      dims[2].Back1HeadMarginY = 30f;
      dims[2].Back2MarginX = 3f;
      dims[2].Back2HeightY = 35f;
      dims[2].TitleWidthX = 45.1f;
      dims[2].TitleExcessX = 40f;
      dims[2].Back1HeadWidthX = 40.9f;
      dims[2].Back1HeadingHeightY = 42.2f;
      dims[2].Back3WidthX = 49.8f;
      dims[2].Back3HeightY = 3f;
      dims[2].Back1HeadingLeftMarginX = 3f;
      dims[2].Back1HeadingLineHeightY = 16.7f;
      dims[2].Back1HeadingWidthX = 32.1f;
      dims[2].Back1HeadingRightMarginX = 3f;
      dims[2].Back1HeadingTextHeightY = 18.3f;
      dims[2].Back1HeadingBodyHeightY = 14.3f;
      dims[2].Back1HeadingIndentX = 3.6f;
      dims[2].Back1HeadingExcessY = 5f;
      dims[2].ImageMarginX = 3f;
      dims[2].DetailButtonHeight = 6f;
      dims[2].SingleButtonBackMargin = 45f;
      dims[2].DoubleButtonBackMargin = 60f;
      dims[2].DoubleButtonBackMarginY = 4f;
      dims[2].ButtonBackMarginExtra = 5f;

      // set 3
      dims[3].ButtonSize = 35f;
      // Set 3 sits between set 0 and set 4 in button size, at 35. It is the only set where
      // Back1HeadMarginY differs from Back1HeadHeightY.
      dims[3].BackFillEdge.X = 90f;
      dims[3].BackFillEdge.Y = 28f;
      dims[3].BackFillPicMargin.X = 1.6f;
      dims[3].BackFillPicMargin.Y = 1f;
      dims[3].BackFillCorner = 60f;
      dims[3].BackFillVertEdge = 30f;
      dims[3].BackFillMarginSpacerX = 7f;
      dims[3].Back1HeadingNameMarginY = 0f;
      dims[3].Back1HeadingMarginY = 6.6f;
      dims[3].Back1HeadHeightY = 25f;
      dims[3].Back1HeadMarginY = 20f;
      dims[3].Back2MarginX = 3f;
      dims[3].Back2HeightY = 20f;
      dims[3].TitleWidthX = 44.3f;
      dims[3].TitleExcessX = 28.9f;
      dims[3].Back1HeadWidthX = 40.1f;
      dims[3].Back1HeadingHeightY = 30.1f;
      dims[3].Back3WidthX = 20.7f;
      dims[3].Back3HeightY = 3f;
      dims[3].Back1HeadingLeftMarginX = 3f;
      dims[3].Back1HeadingLineHeightY = 20.6f;
      dims[3].Back1HeadingWidthX = 16.1f;
      dims[3].Back1HeadingRightMarginX = 5f;
      dims[3].Back1HeadingTextHeightY = 17.3f;
      dims[3].Back1HeadingBodyHeightY = 9.8f;
      dims[3].Back1HeadingIndentX = 4.1f;
      dims[3].Back1HeadingExcessY = 5.7f;
      dims[3].ImageMarginX = 3f;
      dims[3].DetailButtonHeight = 3f;
      dims[3].SingleButtonBackMargin = 25f;
      dims[3].DoubleButtonBackMargin = 25f;
      dims[3].DoubleButtonBackMarginY = 0f;
      dims[3].ButtonBackMarginExtra = 0f;

      // set 4
      dims[4].ButtonSize = 40f;
      // Set 4 is the last index written, so the method never touches any set past index 4.
      dims[4].BackFillEdge.X = 80f;
      dims[4].BackFillEdge.Y = 33f;
      dims[4].BackFillPicMargin.X = 1.4f;
      dims[4].BackFillPicMargin.Y = 1.5f;
      dims[4].BackFillCorner = 60f;
      dims[4].BackFillVertEdge = 35f;
      dims[4].BackFillMarginSpacerX = 5f;
      dims[4].Back1HeadingNameMarginY = 0f;
      dims[4].Back1HeadingMarginY = 6f;
      dims[4].Back1HeadHeightY = 20f;
      dims[4].Back1HeadMarginY = 20f;
      dims[4].Back2MarginX = 3f;
      dims[4].Back2HeightY = 25f;
      dims[4].TitleWidthX = 45.1f;
      dims[4].TitleExcessX = 20f;
      dims[4].Back1HeadWidthX = 30.2f;
      dims[4].Back1HeadingHeightY = 22f;
      dims[4].Back3WidthX = 30.1f;
      dims[4].Back3HeightY = 3f;
      dims[4].Back1HeadingLeftMarginX = 3f;
      dims[4].Back1HeadingLineHeightY = 16f;
      dims[4].Back1HeadingWidthX = 32.5f;
      dims[4].Back1HeadingRightMarginX = 3f;
      dims[4].Back1HeadingTextHeightY = 13.6f;
      dims[4].Back1HeadingBodyHeightY = 11.2f;
      dims[4].Back1HeadingIndentX = 3.3f;
      dims[4].Back1HeadingExcessY = 5.1f;
      dims[4].ImageMarginX = 3f;
      dims[4].DetailButtonHeight = 3f;
      dims[4].SingleButtonBackMargin = 30f;
      dims[4].DoubleButtonBackMargin = 40f;
      dims[4].DoubleButtonBackMarginY = 0f;
      dims[4].ButtonBackMarginExtra = 0f;

      // Once a manager is given, the result is true regardless of the values written. The return
      // value does not check the settings.
      return true;
   } // eof ApplyLayoutDefaults

   /// <summary>Asset file names used by the skin.</summary>
   private static class ButtonAssetNames {
      /// <summary>
      /// The relative atlas file name. LoadWindowSkin prefixes it with the tidied folder path, for
      /// example giving "skins/Buttons.png".
      /// </summary>
      public const string ButtonsImageFile = "Buttons.png";
   } // eooc ButtonAssetNames
} // eo public static class SkinLoader

}
