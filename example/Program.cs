/*
 * Drives the game from standard input: Main builds the scene, passing on the first argument, runs
 * one frame so the new components wake and start, then hands each non-blank trimmed line to Run
 * and reports the ones it rejects. Run checks each verb's argument before acting and returns false
 * on any malformed one.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs the first frame, then reads one command a line:
/// tap X Y, press TEXT, tilt X, wait S, look. The optional argument is the news URL.
/// </summary>
public static class Program {

	public static void Main(string[] a_args){
		Scene.Build(a_args.Length > 0 ? a_args[0] : null);
		Engine.RunFrame();
		string line;
		while((line = Console.ReadLine()) != null){
			if(line.Trim().Length > 0 && !Run(line.Trim())){
				Console.WriteLine("bad command: " + line.Trim());
			}
		}
	}

	private static bool Run(string a_command){
		// Splitting at the first space only keeps spaces inside a press text.
		string[] words = a_command.Split(' ', 2);
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		// A word that fails to parse becomes NaN, so "tap 5 x" is rejected instead of throwing.
		float[] numbers = Array.ConvertAll(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries), a_word => {
			float number;
			return float.TryParse(a_word, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : float.NaN;
		});
		bool oneNumber = numbers.Length == 1 && !float.IsNaN(numbers[0]);
		switch(words[0]){
			case "tap":
				if(numbers.Length != 2 || float.IsNaN(numbers[0]) || float.IsNaN(numbers[1])){
					return false;
				}
				Engine.Tap(numbers[0], numbers[1]);
				Engine.RunFrame();
				return true;
			case "press":
				GuiControl control = Engine.controls.Find(a_control => a_control.text == argument);
				if(control == null){
					return false;
				}
				// Taps the centre of the control: one at x 10 with width 100 is hit at x 60.
				Engine.Tap(control.rect.x + control.rect.width * 0.5f, control.rect.y + control.rect.height * 0.5f);
				Engine.RunFrame();
				return true;
			case "tilt":
				if(!oneNumber){
					return false;
				}
				Input.acceleration.x = numbers[0];
				return true;
			case "wait":
				if(!oneNumber){
					return false;
				}
				// wait 0.5 runs 30 frames; tiny or negative numbers run none.
				Engine.Run(numbers[0]);
				return true;
			case "look":
				Scene.Look().ForEach(Console.WriteLine);
				return true;
		}
		return false;
	}
}
