/*
 * Names two tables; ToString on a value returns its lowercase member name exactly as written.
 */
namespace DalleMex.Game{	public enum TableName
	{
		hero_disassemble,
		hero_disassemble_bonus,
	}
}
