/*
 * Shows an integer as a row of digit text meshes, with one column of ten ready-made meshes per
 * digit. A number is displayed by moving the matching mesh in each column onto the HUD layer and
 * hiding the rest. Start builds the columns and shows 0. SetValue splits the value into digits
 * through SetIntArray and then updates the layers. Hide and Show toggle the whole counter, while
 * m_Visible remembers which meshes were shown.
 */
using UnityEngine;

public class HudCounter : MonoBehaviour
{
	private const float DIGIT_MARGIN = 7f;

	[SerializeField]
	private bool enableScaleEffect;

	[SerializeField]
	private bool showAllDigits;

	[SerializeField]
	private int digits;

	[SerializeField]
	private float scale;

	[SerializeField]
	private tk2dTextMesh textPrefab;

	#region Private
	private tk2dTextMesh[][] m_Digits;
	private bool[][] m_Visible;

	private SpriteScale m_ScaleEffect;

	private int[] m_ListOfInts;
	private int m_ActiveDigits;
	private int m_LastValue;
	#endregion

	private void Start()
	{
		float margin = DIGIT_MARGIN * scale;
		float tmpX = 0.0f;

		m_ScaleEffect = base.gameObject.GetComponent<SpriteScale>();

		// first position:
		if ( digits > 1 )
		{
			// The first column is placed right of centre so that the row is centred on the object.
			// Column 0 is the ones digit, and each later column steps left by margin: with margin
			// 7, four digits sit at 10.5, 3.5, -3.5 and -10.5, and three digits at 7, 0 and -7.
			if ( NumberUtils.IsEven( digits ) )
			{
				tmpX += ( margin / 2.0f ) + ( ( digits / 2 - 1 ) * margin );
			}
			else
			{
				tmpX += ( ( digits - 1 ) / 2 ) * margin;
			}
		}

		m_Digits = new tk2dTextMesh[digits][];
		m_Visible = new bool[digits][];
		m_ListOfInts = new int[digits];

		for ( int i = 0; i < m_Digits.Length; i++ )
		{
			m_Digits[i] = new tk2dTextMesh[10];
			m_Visible[i] = new bool[10];

			for ( int j = 0; j < m_Digits[i].Length; j++ )
			{
				GameObject spawn = (GameObject)Instantiate( textPrefab.gameObject );
				spawn.name = "CounterDigit";
				spawn.transform.parent = base.gameObject.transform;
				spawn.transform.localPosition = Vector3.zero;
				spawn.transform.localPosition += Vector3.right * tmpX;

				tk2dTextMesh text = spawn.GetComponent<tk2dTextMesh>();
				text.scale = Vector3.one * scale;
				text.text = j.ToString();
				m_Digits[i][j] = text;
			}

			tmpX -= margin;
		}

		// -1 differs from 0, so the SetValue(0) call below is not skipped as unchanged.
		m_LastValue = -1;
		SetValue( 0 );
	}

	public bool SetValue( int value )
	{
		if ( value == m_LastValue )
		{
			return false;
		}

		if ( !SetIntArray( value ) )
		{
			return false;
		}

		int activeNumber = 0;
		int hudLayer = 0;

		for ( int i = 0; i < m_Digits.Length; i++ )
		{
			activeNumber = m_ListOfInts[i];

			for ( int j = 0; j < m_Digits[i].Length; j++ )
			{
				// With showAllDigits, the leading columns show zeros; otherwise only the lowest
				// m_ActiveDigits columns are visible.
				if ( showAllDigits && j == activeNumber )
				{
					hudLayer = LayerUtils.LAYER_ID_HUD;
				}
				else if ( !showAllDigits && j == activeNumber && i < m_ActiveDigits )
				{
					hudLayer = LayerUtils.LAYER_ID_HUD;
				}
				else
				{
					hudLayer = LayerUtils.LAYER_ID_HIDDEN;
				}

				( (Component)m_Digits[i][j] ).gameObject.layer = hudLayer;
				m_Visible[i][j] = hudLayer == LayerUtils.LAYER_ID_HUD ? true : false;
			}
		}

		m_LastValue = value;

		// Scale is intended to be used only during gameplay
		if ( value > 0 && enableScaleEffect )
		{
			ShowScale();
		}
		return true;
	}

	public void Hide()
	{
		for ( int i = 0; i < m_Digits.Length; i++ )
		{
			for ( int j = 0; j < m_Digits[i].Length; j++ )
			{
				( (Component)m_Digits[i][j] ).gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			}
		}
	}

	public void Show()
	{
		for ( int i = 0; i < m_Digits.Length; i++ )
		{
			for ( int j = 0; j < m_Digits[i].Length; j++ )
			{
				if ( m_Visible[i][j] )
				{
					( (Component)m_Digits[i][j] ).gameObject.layer = LayerUtils.LAYER_ID_HUD;
				}
			}
		}
	}

	public void SetAlpha( float alpha )
	{
		Color col;

		for ( int i = 0; i < m_Digits.Length; i++ )
		{
			for ( int j = 0; j < m_Digits[i].Length; j++ )
			{
				col = m_Digits[i][j].color;
				col.a = alpha;
				m_Digits[i][j].color = col;
			}
		}
	}

	public void ShowScale()
	{
		if ( m_ScaleEffect )
		{
			m_ScaleEffect.Activate();
		}
	}

	private bool SetIntArray( int value )
	{
		// Fills m_ListOfInts least significant digit first and counts the value's digits, with a
		// minimum of 1 so that 0 shows a single zero. For example, 305 gives 5, 0, 3 and three
		// active digits. Zero or a negative value leaves every entry 0. A value with more digits
		// than there are columns returns false, and SetValue then leaves the display and
		// m_LastValue unchanged.
		m_ActiveDigits = 1;

		for ( int i = 0; i < m_ListOfInts.Length; i++ )
		{
			m_ListOfInts[i] = 0;
		}

		int index = 0;

		while ( value > 0 )
		{
			if ( index == m_ListOfInts.Length )
			{
				return false;
			}

			m_ListOfInts[index] = value % 10;
			value /= 10;

			if ( index > 0 )
			{
				m_ActiveDigits++;
			}

			index++;
		}
		return true;
	}
}
