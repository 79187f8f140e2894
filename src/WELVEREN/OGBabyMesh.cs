/*
 * Extends the skin tinting to two lip renderers. A lip color sampled from a gradient is remembered
 * together with the skin color it came with. When that same skin color comes back, the sampled lip
 * color is restored; any other color tints the lips directly.
 */
using UnityEngine;

namespace WELVEREN
{
    public class OGBabyMesh : BabyMesh
    {
		string _Color = "_Color";
		
		[SerializeField]
		private Renderer lips;
		[SerializeField]
		private Renderer ogLips;
		[SerializeField]
        private Gradient lipGradient;

        Color baseColor;
        Color baseLipColor;

        public override void SetSkinColor(Color color, float gradientValue = -1)
        {
            // -1 is passed because the base version does not use the gradient.
            base.SetSkinColor(color, -1);

			// Without ogLips neither lip renderer is touched, only the skin meshes.
			if(!ogLips)
            {
				return;
            }

			// A value other than -1 sets the pair. SetSkinColor(pink, 0.5) stores pink and the
			// gradient color at 0.5. A later call with green tints the lips green, and a call with
			// pink again restores the stored gradient color.
			if(gradientValue != -1)
            {
                baseColor = color;
                baseLipColor = lipGradient.Evaluate(gradientValue);

                // Writes to the lips renderer's second material slot, so that renderer needs at
                // least two materials.
                lips.materials[1].SetColor(_Color, baseLipColor);
				ogLips.material.SetColor(_Color, baseLipColor);
				
				return;
            }

			if (color == baseColor)
            {
				lips.materials[1].SetColor(_Color, baseLipColor);
				ogLips.material.SetColor(_Color, baseLipColor);
			}
			else
            {
				lips.materials[1].SetColor(_Color, color);
				ogLips.material.SetColor(_Color, color);
			}
		}
	}
}
