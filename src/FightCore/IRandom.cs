/*
 * Seedable random source producing bools and values between a min and a max.
 */
namespace DalleMex.FightCore
{
	public interface IRandom
	{
		int Seed { get; set; }

		bool Bool();

		int Int(int min, int max);
		float Float(float min, float max);
		double Double(double min, double max);
	}
}
