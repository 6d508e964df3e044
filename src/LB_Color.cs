/*
 * Fixed sky and mountain tints for each map concept, looked up by GetSkyColor and
 * GetMountainColor. Any concept without a case falls back to the Base tint. Most channels are
 * written as 0–255 values divided by 255 to fit Unity's 0–1 range.
 */
using UnityEngine;

public static class LB_Color
{



	public static Color sky_Base		= new Color(181f / 255, 160f / 255, 251f / 255);
	public static Color sky_Desert		= new Color(103f / 255, 173f / 255, 1f      );
	public static Color sky_Ice		= new Color( 56f / 255, 230f / 255, 251f / 255);
	public static Color sky_Fire 		= new Color(238f / 255, 149f / 255, 183f / 255);
	public static Color sky_Cave 		= new Color(199f / 255, 174f / 255, 251f / 255);


	/// <summary>
	/// Given directly in the 0–1 range.
	/// </summary>
	public static Color mountain_Base  = new Color( 0.10588f, 0.0941f, 0.1215f );

	public static Color mountain_Desert= new Color( 58f/255,  46f/255,  27f/255);
	public static Color mountain_Ice	= new Color( 34f/255, 40f/255, 63f/255);

	public static Color mountain_Fire	= new Color( 55f/255,  33f/255,  33f/255 );
	/// <summary>
	/// Same values as the desert mountain tint.
	/// </summary>
	public static Color mountain_Cave	= new Color( 58f/255,  46f/255,  27f/255 );


	public static Color GetSkyColor( MapConcept _concept ) {
		switch( _concept ) {
			case MapConcept.Base	: { return sky_Base;	}
			case MapConcept.Desert	: { return sky_Desert;	}
			case MapConcept.Ice		: { return sky_Ice; 	}
			case MapConcept.Fire	: { return sky_Fire;	}
			case MapConcept.Cave	: { return sky_Cave;	}
		}

		// Reached only by a concept outside these five cases.
		return sky_Base;
	}

	public static Color GetMountainColor( MapConcept _concept ) {
		switch( _concept ) {
			case MapConcept.Base	: { return mountain_Base;	}
			case MapConcept.Desert	: { return mountain_Desert;	}
			case MapConcept.Ice		: { return mountain_Ice; 	}
			case MapConcept.Fire	: { return mountain_Fire;	}
			case MapConcept.Cave	: { return mountain_Cave;	}
		}
		
		return mountain_Base;
	}
}
