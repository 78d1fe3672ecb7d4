/*
 * Clamps a float into [min, max]; if min exceeds max, max wins because it is applied last.
 */
namespace App
{
	public static class FloatExtensions
	{
		public static float Clamp(this float a, float min, float max)
		{
            float temp = a;
            if(temp < min)
            {
                temp = min;
            }
            if(temp > max)
            {
                temp = max;
            }
            return temp;
		}
	}
}
