/*
 * Lays out a row of glyph sprites, one PixelCharacter per character, glyph i at the origin plus
 * (i+1) widths. SetString reuses existing glyphs, destroying trailing ones when the text shrinks
 * and appending new ones on the right when it grows.
 */
using UnityEngine;
using System.Collections;

public class PixelString {
	private SpriteManager m_spriteManager;
	private ArrayList m_pixelCharacters;
	private PixelCharacter m_pixelCharacter;
	private PixelFont m_font;
	private Vector2 m_position;
	private int m_length;
	private string m_string;
	private char[] m_characters;
	private float m_width;
	private float m_height;
	private Camera m_pixelCamera;
	
	public PixelString(string a_string, PixelFont a_font, Vector2 a_position, float a_width, float a_height, SpriteManager a_spriteManager, Camera a_pixelCamera){
		m_string = a_string;
		m_height = a_height;
		m_width = a_width;
		m_font = a_font;
		m_pixelCamera = a_pixelCamera;
		m_spriteManager = a_spriteManager;
		m_position = a_position;
		Vector3 pos = m_position;
		
		m_pixelCharacters = new ArrayList();
		m_characters = m_string.ToCharArray();
		m_length = m_characters.Length;
		
		for(int i = 0; i < m_length; i++){
			pos.x += m_width;
			m_pixelCharacter = new PixelCharacter(m_characters[i],m_font,m_spriteManager,pos,m_width,m_height);
			m_pixelCharacters.Add(m_pixelCharacter);
		}
	}
	
	public void SetString(string a_string){
		char[] characters = a_string.ToCharArray();
		int length = characters.Length;
		int i;
		Vector3 pos = m_position;
		// pos starts at the last existing glyph's x, so an appended glyph at index i still lands
		// at (i+1) widths, e.g. growing from 7 to 8 places it at 8 widths.
		pos.x += m_length * m_width;
		if(length < m_length){
			i = m_length;
			// Walks from the end so RemoveAt never shifts an index still to be visited.
			while(i > 0){
				i --;
				m_pixelCharacter = (PixelCharacter)m_pixelCharacters[i];
				if(i > length-1){
					m_pixelCharacter.Destroy();
					m_pixelCharacters.RemoveAt(i);			
				}else{
					m_pixelCharacter.setCharacter(characters[i]);
				}
			}		
		}else{		
			for(i = 0; i < length; i++){
				if(i < m_length){
					m_pixelCharacter = (PixelCharacter)m_pixelCharacters[i];
					m_pixelCharacter.setCharacter(characters[i]);
				}else{
					pos.x += m_width;
					m_pixelCharacter = new PixelCharacter(characters[i],m_font,m_spriteManager,pos,m_width,m_height);
					m_pixelCharacters.Add(m_pixelCharacter);
				}
			}
		}
		m_length = length;
	}
}
