/*
 * Two values naming how a server login authenticates: Windows or SQL.
 */
namespace SqlProcedureWriter
{
	public enum ServerAuthentication
	{
		Windows,
		SQL
	}
}
