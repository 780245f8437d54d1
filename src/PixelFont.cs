/*
 * Maps each character of a sprite-sheet font to the pixel corner of its cell, filled in rows of a
 * fixed count from a starting offset, for glyph sprites to look up.
 */
using UnityEngine;
using System.Collections;

public class PixelFont {
	
	public string name;
	public int characterWidth;
	public int characterHeight;
	public Hashtable hashTable;

	private int offsetX;
	private int offsetY;
	private int characterSpacingX;
	private int characterSpacingY;
	private int characterPerRow;
	private char[] characters;
	
	public PixelFont(string a_name, 
					  int a_characterPixelWidth, 
					  int a_characterPixelHeight, 
					  string a_chars, 
					  int a_charsPerRow, 
					  int a_xSpacing, 
					  int a_ySpacing, 
					  int a_xOffset, 
					  int a_yOffset){
		
		name = a_name;
		hashTable = new Hashtable();
		characters = a_chars.ToCharArray();
		characterWidth = a_characterPixelWidth;
		characterHeight = a_characterPixelHeight;
		characterSpacingX = a_xSpacing;
		characterSpacingY = a_ySpacing;
		characterPerRow = a_charsPerRow;
		offsetX = a_xOffset;
		offsetY = a_yOffset;
		
		int x = offsetX;
		// y starts one height past the offset, at the first row's bottom edge, since glyph users
		// treat this point as the cell's lower-left corner.
		int y = offsetY + characterHeight;
		
		int current = 0;
		for(int i = 0; i < characters.Length; i++){
			// Hashtable.Add throws if the character string holds a duplicate.
			hashTable.Add(characters[i],new Vector2(x,y));
			current ++;
			// After the last character of a row, x returns to the offset and y moves one row;
			// otherwise x advances by width plus spacing, e.g. 24 + 0 = 24 px.
			if(current == characterPerRow){
				current = 0;
				x = offsetX;
				y += characterHeight + characterSpacingY;		
			}else{
				x += characterWidth + characterSpacingX;	
			}
		}		
	}
	
	public Vector2 GetCharacter(char a_character){
		// A character not in the font unboxes null and throws.
		return (Vector2)hashTable[a_character];
	}
	
}
