/*
 * These tests generate C# wrappers for procedures in the Shop and Staff catalogues and check exact
 * fragments of the emitted text. FindStoredProcedures returns procedure names sorted, narrowed by
 * FilterRegex. Write sends one procedure's code to a given TextWriter, while WriteToConsole writes
 * to Console.Out. The fragments fix the generator's "\n" line endings and eight-space indentation,
 * so any whitespace change there breaks these assertions.
 */
using System;
using System.IO;
using Xunit;

namespace SqlProcedureWriter.Tests
{
	public class GeneratorTests
	{
		[Fact]
		public void DiscoveryFindsTheDatabasesProceduresInNameOrderThroughTheFilter()
		{
			// One pooled connection: each search must hand it back for the next one.
			Database shop = new Database(StandInServer.ConnectionString("Shop", "secret") + "; Max Pool Size=1; Connect Timeout=5");
			// With Max Pool Size=1, a search that kept its connection would leave the next one
			// waiting for the pool until the five-second timeout.
			Assert.Equal(new[] { "spSalesReport", "upGetCustomer", "upListProducts", "upSaveOrder" }, shop.FindStoredProcedures());
			shop.FilterRegex = "Order|Sales";
			Assert.Equal(new[] { "spSalesReport", "upSaveOrder" }, shop.FindStoredProcedures());
			// An empty pattern removes the filter, so all four names return.
			shop.FilterRegex = "";
			Assert.Equal(4, shop.FindStoredProcedures().Length);
			Assert.Equal(new[] { "upGetEmployee" }, new Database(StandInServer.ConnectionString("Staff", "secret")).FindStoredProcedures());
			// An invalid pattern is rejected when it is set, not later when a search runs.
			Assert.Throws<ArgumentException>(() => shop.FilterRegex = "(");
		}

		private static string Generate(string procedure)
		{
			StringWriter code = new StringWriter();
			new SqlProcedureWriter(StandInServer.ConnectionString("Shop", "secret"), "Gen").Write(code, procedure);
			return code.ToString();
		}

		[Fact]
		public void EachWriteGoesWhereItsCallSaysWithItsOwnProcedures()
		{
			SqlProcedureWriter writer = new SqlProcedureWriter(StandInServer.ConnectionString("Shop", "secret"), "Gen");
			// The writer is used once on a separate StringWriter first, so the console call is
			// checked on a writer that has already written.
			writer.Write(new StringWriter(), "upListProducts");
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				writer.WriteToConsole(new[] { "upSaveOrder" });
			}
			finally
			{
				// Restoring Console.Out in finally keeps later tests writing to the real console
				// even if the call throws.
				Console.SetOut(console);
			}
			Assert.Contains("public class SaveOrder", output.ToString());
		}

		[Fact]
		public void ProcedureWithoutParametersKeepsOnlyTheParameterlessConstructor()
		{
			string code = Generate("upListProducts");
			// With no parameters, the expected parameterless constructor sits inside a block
			// comment, GetParameters returns null, and the format string has empty parentheses.
			Assert.Contains("/*\n        public ListProducts()\n        {\n\n        }\n*/", code);
			Assert.Contains("GetParameters()\n        {\n            return null;", code);
			Assert.Contains("string.Format(\"{0} ()\", StoredProcedure)", code);
		}

		[Fact]
		public void ProcedureWithoutResultSetHasNoOutputFields()
		{
			string code = Generate("upSaveOrder");
			Assert.Contains("/// No output fields found.", code);
			Assert.Contains("GetOutputFields()\n        {\n            return null;", code);
			// Constructor arguments follow the procedure's parameter order. In the format string,
			// {0} is StoredProcedure, so six parameters take {1} to {6}, while the zero-based
			// array puts the last one at index 5.
			Assert.Contains("public SaveOrder(int CustomerId, string Note, decimal Amount, bool Rush, Guid Token, int OrderId)", code);
			Assert.Contains("parameters[1] = new SqlParameter(\"@Note\", SqlDbType.NVarChar, 200);", code);
			Assert.Contains("string.Format(\"{0} ({1}, {2}, {3}, {4}, {5}, {6})\", StoredProcedure, Param_CustomerId, Param_Note, Param_Amount, Param_Rush, Param_Token, Param_OrderId)", code);
			Assert.Contains("parameters[5].Value = this.Param_OrderId;", code);
		}

		[Fact]
		public void NullColumnsFallBackToTheEmptyValueOfTheirType()
		{
			string code = Generate("upGetCustomer");
			// Each column type has its own getter and null fallback: numbers give 0, strings give
			// string.Empty and are trimmed, and dates, booleans and GUIDs give MinValue, false and
			// Empty. Binary data is sized by a GetBytes call with a null buffer, then copied.
			Assert.Contains("v.CustomerId = reader.IsDBNull(Ordinal_CustomerId) ? 0 : reader.GetInt32(Ordinal_CustomerId);", code);
			Assert.Contains("v.Name = reader.IsDBNull(Ordinal_Name) ? string.Empty : reader.GetString(Ordinal_Name).TrimEnd();", code);
			Assert.Contains("v.Created = reader.IsDBNull(Ordinal_Created) ? DateTime.MinValue : reader.GetDateTime(Ordinal_Created);", code);
			Assert.Contains("v.Balance = reader.IsDBNull(Ordinal_Balance) ? 0 : reader.GetDecimal(Ordinal_Balance);", code);
			Assert.Contains("v.Active = reader.IsDBNull(Ordinal_Active) ? false : reader.GetBoolean(Ordinal_Active);", code);
			Assert.Contains("v.RowGuid = reader.IsDBNull(Ordinal_RowGuid) ? Guid.Empty : reader.GetGuid(Ordinal_RowGuid);", code);
			Assert.Contains("if (!reader.IsDBNull(Ordinal_Photo)) { v.Photo = new byte[reader.GetBytes(Ordinal_Photo, 0, null, 0, 0)]; reader.GetBytes(Ordinal_Photo, 0, v.Photo, 0, v.Photo.Length); }", code);
			Assert.Contains("v.Score = reader.IsDBNull(Ordinal_Score) ? 0 : reader.GetDouble(Ordinal_Score);", code);
			Assert.Contains("v.Weight = reader.IsDBNull(Ordinal_Weight) ? 0 : reader.GetFloat(Ordinal_Weight);", code);
			// Ordinals are zero-based, so Rating at 6 is the seventh column and Weight at 11 is
			// the twelfth.
			Assert.Contains("fields[6] = new SqlOutputField(\"Rating\", 6, \"decimal\", \"Decimal\", \"decimal\");", code);
			Assert.Contains("public int Ordinal_Weight { get { return 11; } }", code);
		}
	}
}
