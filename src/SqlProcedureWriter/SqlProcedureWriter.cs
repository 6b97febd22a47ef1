/*
 * Generates C# wrapper source for SQL Server stored procedures and writes it to a TextWriter or
 * the console. For each procedure it reads the parameter set through SQLHelperParameterCache and
 * the result columns through SqlOutputField, builds a text fragment for every placeholder token,
 * and substitutes them all into the resource template. Write and WriteToConsole store the
 * procedure list and the writer in fields, then ProcessStart walks the list over one shared
 * connection. After each procedure's text is written, SqlProcedureWritten is raised through
 * AsyncEventHelper. The naming methods are virtual, so subclasses can change the generated class,
 * property and variable names.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Collections;
using Microsoft.DAAB;
using AsyncHelper;
using System.Windows.Forms;

namespace SqlProcedureWriter
{
	public class SqlProcedureWriter : AsyncCommandBase
	{
		/// <summary>
		/// Placeholder tokens in the template, each mapped to a generated fragment in
		/// GenerateProcedure; a token absent from the template is simply never substituted.
		/// </summary>
		private const string COMMENTTEMPLATE_USING = "%USING%";
		private const string COMMENTTEMPLATE_NAMESPACE = "%NAMESPACE%";
		private const string COMMENTTEMPLATE_CONSTRUCTORSTART = "%CONSTRUCTOR_START%";
		private const string COMMENTTEMPLATE_CONSTRUCTOREND = "%CONSTRUCTOR_END%";
		private const string COMMENTTEMPLATE_PROCEDURENAME = "%PROCEDURE_NAME%";
		private const string COMMENTTEMPLATE_CLASSNAME = "%CLASS_NAME%";
		private const string COMMENTTEMPLATE_CONSTRUCTORPARAMS = "%CONSTRUCTOR_PARAMS%";
		private const string COMMENTTEMPLATE_CONSTRUCTORBODY = "%CONSTRUCTOR_BODY%";
		private const string COMMENTTEMPLATE_PARAMPROPERTIES = "%PARAM_PROPERTIES%";
		private const string COMMENTTEMPLATE_TOPARAMETERSTRING = "%TOPARAMETERSTRING%";
		private const string COMMENTTEMPLATE_ORDINALPROPERTIES = "%ORDINAL_PROPERTIES%";
		private const string COMMENTTEMPLATE_VALUEPROPERTIES = "%VALUE_PROPERTIES%";
		private const string COMMENTTEMPLATE_GETPARAMETERSBODY = "%GETPARAMETERS_BODY%";
		private const string COMMENTTEMPLATE_SETPARAMETERVALUESBODY = "%SETPARAMETERVALUES_BODY%";
		private const string COMMENTTEMPLATE_GETVALUESBODY = "%GETVALUES_BODY%";
		private const string COMMENTTEMPLATE_GETOUTPUTFIELDSBODY = "%GETOUTPUTFIELDS_BODY%";

		private string _connectionString;
		private TextWriter _writer;
		private string _namespace = string.Empty;
		/// <summary>
		/// Namespace names emitted as using lines by Using(); empty until callers fill it through
		/// the Usings property.
		/// </summary>
		private StringCollection _usings = new StringCollection();
		private string _template = string.Empty;
		/// <summary>
		/// Indentation used in generated code: 8 spaces for class members and 12 for statements
		/// inside member bodies.
		/// </summary>
		private string _indent2 = new String(' ', 4*2);
		private string _indent3 = new String(' ', 4*3);
		/// <summary>
		/// Prefixes prepended to generated parameter property names and column ordinal property
		/// names; the constructor sets them to Param_ and Ordinal_.
		/// </summary>
		private string _paramPrefix = string.Empty;
		private string _colPrefix = string.Empty;

		// registered references to the event handler
		public event SqlProcedureWrittenEventHander SqlProcedureWritten;

		public void OnSqlProcedureWritten(string procedure)
		{
			OnSqlProcedureWritten(new SqlProcedureWrittenEventArgs(procedure));
		}

		/// <summary>
		/// The event is dispatched only when at least one handler is registered.
		/// </summary>
		public void OnSqlProcedureWritten(SqlProcedureWrittenEventArgs args)
		{
			if (SqlProcedureWritten != null)
			{
				AsyncEventHelper.OnEvent(this, args, SqlProcedureWritten );
			}
		}

		/// <summary>
		/// The template comes from the project resources, so every instance starts with the same
		/// template text.
		/// </summary>
		public SqlProcedureWriter(string connectionString, string outputNamespace) : base ("SqlProcedureWriter")
		{
			_connectionString = connectionString;
			_namespace = outputNamespace;
			_template = Properties.Resources.ProcedureTemplate;
			_paramPrefix = "Param_";
			_colPrefix = "Ordinal_";
		}

		/// <summary>
		/// When _procedure is non-null it takes precedence over _procedures in ProcessStart.
		/// </summary>
		private string _procedure;
		private string[] _procedures;

		/// <summary>
		/// A null _writer makes GetWriter fall back to Console.Out.
		/// </summary>
		public void WriteToConsole(string procedure)
		{
			SetProcedureList(procedure);
			_writer = null;
			ProcessStart();
		}

		public void WriteToConsole(string[] procedures)
		{
			SetProcedureList(procedures);
			_writer = null;
			ProcessStart();
		}

		public void Write(TextWriter writer, string procedure)
		{
			SetProcedureList(procedure);
			_writer = writer;
			ProcessStart();
		}

		public void Write(TextWriter writer, string[] procedures)
		{
			SetProcedureList(procedures);
			_writer = writer;
			ProcessStart();
		}

		/// <summary>
		/// This overload leaves _procedures untouched, so passing null here lets an earlier array
		/// take effect again.
		/// </summary>
		public void SetProcedureList(string procedure)
		{
			_procedure = procedure;
		}

		/// <summary>
		/// Clearing _procedure is required, because a leftover single name would otherwise shadow
		/// this array.
		/// </summary>
		public void SetProcedureList(string[] procedures)
		{
			_procedures = procedures;
			_procedure = null;
		}

		protected override void ProcessStart()
		{
			// One connection is shared by every procedure in the batch. What the last SetProcedureList
			// call set is written.
			using (SqlConnection connection = new SqlConnection(_connectionString))
			{
				// If neither field is set, the connection is opened and disposed and nothing is
				// written.
				if (_procedure != null)
				{
					WriteProcedure(connection, _procedure);
				}
				else if (_procedures != null)
				{
					foreach (string procedure in _procedures)
						WriteProcedure(connection, procedure);
				}
			}
		}

		/// <summary>
		/// Flushing after each procedure pushes every wrapper to the output as soon as it is
		/// complete, not only at the end of the batch.
		/// </summary>
		protected virtual void WriteProcedure(SqlConnection connection, string procedure)
		{
			TextWriter writer = GetWriter(procedure);
			WriteProcedure(connection, writer, procedure);
			writer.Flush();
		}

		/// <summary>
		/// Virtual so a subclass can return a different writer per procedure, for example one file
		/// per wrapper.
		/// </summary>
		protected virtual TextWriter GetWriter(string procedure)
		{
			if (_writer == null)
			{
				return Console.Out;
			}
			return _writer;
		}

		/// <summary>
		/// Writes to a TextWriter the C# wrapper based on a given SP.
		/// </summary>
		protected void WriteProcedure(SqlConnection connection, TextWriter writer, string procedure)
		{
			if (writer == null) throw new ArgumentNullException("writer");

			// The order of this array decides the index of each parameter in every generated
			// fragment, so all fragments agree on positions.
			SqlParameter[] parameters = SQLHelperParameterCache.GetSpParameterSet( connection, procedure ) ;
			// Output fields are resolved from the connection string and the parameter set, not
			// from the shared connection.
			SqlOutputField[] fields = SqlOutputField.GetOutputFields(_connectionString, procedure, parameters);

			writer.Write(GenerateProcedure(parameters, fields, procedure));
			// The event fires after the text is handed to the writer but before the caller flushes
			// it.
			OnSqlProcedureWritten(procedure);
		}

		

		private string GenerateProcedure(SqlParameter[] parameters, SqlOutputField[] fields, string procedure)
		{
			if (_template == null) throw new ArgumentNullException("_template");

			Hashtable replacements = new Hashtable();
			replacements.Add( COMMENTTEMPLATE_USING, Using());
			replacements.Add( COMMENTTEMPLATE_NAMESPACE, Namespace);
			replacements.Add( COMMENTTEMPLATE_CONSTRUCTORSTART, ConstructorStart( parameters ));
			replacements.Add( COMMENTTEMPLATE_CONSTRUCTOREND, ConstructorEnd( parameters ));
			replacements.Add( COMMENTTEMPLATE_PROCEDURENAME, procedure);
			replacements.Add( COMMENTTEMPLATE_CLASSNAME, ClassName(procedure));
			replacements.Add( COMMENTTEMPLATE_CONSTRUCTORPARAMS, ConstructorParams( parameters ));
			replacements.Add( COMMENTTEMPLATE_CONSTRUCTORBODY, ConstructorBody( parameters ));
			replacements.Add( COMMENTTEMPLATE_PARAMPROPERTIES, ParamProperties( parameters ));
			replacements.Add( COMMENTTEMPLATE_TOPARAMETERSTRING, ToParameterString( parameters ));
			replacements.Add( COMMENTTEMPLATE_ORDINALPROPERTIES, OrdinalProperties( procedure, fields ));
			replacements.Add( COMMENTTEMPLATE_VALUEPROPERTIES, ValueProperties( procedure, fields ));
			replacements.Add( COMMENTTEMPLATE_GETPARAMETERSBODY, GetParametersBody( parameters ));
			replacements.Add( COMMENTTEMPLATE_SETPARAMETERVALUESBODY, SetParameterValuesBody( parameters ));
			replacements.Add( COMMENTTEMPLATE_GETVALUESBODY, GetValuesBody( fields ));
			replacements.Add( COMMENTTEMPLATE_GETOUTPUTFIELDSBODY, GetOutputFieldsBody( fields ));

			// Every token is filled even when its fragment is empty, so no raw %...% marker that
			// appears in the table is left in the output.
			return DoReplacements(_template, replacements);
		}

		/// <summary>
		/// Each token is replaced across the whole text in turn, in Hashtable enumeration order; a
		/// generated value that itself contained a token string could be substituted again by a
		/// later pass.
		/// </summary>
		private string DoReplacements(string input, Hashtable replacements)
		{
			string work = input;
			foreach( string token in replacements.Keys)
			{
				work = work.Replace( token, (string)replacements[token] );
			}

			return work;
		}

		/// <summary>
		/// Emits code that builds an SqlOutputField array, passing each field's array index as its
		/// ordinal; with no fields the generated method returns null instead of an empty array.
		/// </summary>
		private string GetOutputFieldsBody(SqlOutputField[] fields)
		{
			StringBuilder builder = new StringBuilder ();
			if (fields.Length == 0)
			{
				builder.AppendFormat("{0}return null;", _indent3);
			}
			else
			{
				builder.Append(string.Format("{0}SqlOutputField[] fields = new SqlOutputField[{1}];\n", _indent3, fields.Length));
				int count = 0;
				foreach( SqlOutputField field in fields)
				{
					builder.AppendFormat("{0}fields[{1}] = new SqlOutputField(\"{2}\", {3}, \"{4}\", \"{5}\", \"{6}\");\n", 
		                                       _indent3, count, field.Fieldname, count, field.SqlTypeName, field.CLRTypeName, field.CSharpTypeName);
					count++;
				}
				builder.AppendFormat("{0}return fields;", _indent3);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Each generated property returns the column's position in the result, e.g. a second field
		/// "Last-Name" yields public int Ordinal_Last_Name { get { return 1; } }.
		/// </summary>
		private string OrdinalProperties(string procedure, SqlOutputField[] fields)
		{
			StringBuilder builder = new StringBuilder();
			if (fields.Length == 0)
			{
				builder.AppendFormat("{0}/// No output fields found.\n", _indent2);
			}
			else
			{
				bool first = true;
				int count = 0;
				foreach( SqlOutputField field in fields)
				{
					if (!first) builder.Append("\n");
					first = false;

					builder.AppendFormat("{0}/// <summary>\n", _indent2);
					builder.AppendFormat("{0}/// Column index for the output field '{1}'.\n", _indent2, field.Fieldname);
					builder.AppendFormat("{0}/// </summary>\n", _indent2);
					builder.AppendFormat("{0}public int {1} {{ get {{ return {2}; }} }}\n", 
					                     _indent2, GetOrdinalPropertyName(field.Fieldname), count);
					count++;
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Emits public fields, not properties, one per column, typed with the C# type name; with
		/// no fields the fragment is empty.
		/// </summary>
		private string ValueProperties(string procedure, SqlOutputField[] fields)
		{
			StringBuilder builder = new StringBuilder();

			if (fields.Length > 0)
			{
				bool first = true;
				foreach( SqlOutputField field in fields)
				{
					if (!first) builder.Append("\n\n");
					first = false;

					builder.AppendFormat("{0}/// <summary>\n", _indent3);
					builder.AppendFormat("{0}/// Value for the output field '{1}'.\n", _indent3, field.Fieldname);
					builder.AppendFormat("{0}/// </summary>\n", _indent3);
					builder.AppendFormat("{0}public {1} {2};", _indent3, field.CSharpTypeName, GetValuePropertyName(field.Fieldname));
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// One line per column, in the same order as the ordinal properties they reference.
		/// </summary>
		private string GetValuesBody(SqlOutputField[] fields)
		{
			StringBuilder builder = new StringBuilder();

			if (fields.Length > 0)
			{
				bool first = true;
				foreach( SqlOutputField field in fields)
				{
					if (!first) builder.Append("\n");
					first = false;

					builder.Append ( GetValueLine(field) );
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// The generated statements assume the template declares a data reader named reader and a
		/// target object named v. For Byte[], a first GetBytes call with a null buffer returns the
		/// total length, and a second call fills an array of that size. Strings are trimmed of
		/// trailing spaces, and other types use the reader method picked by GetReaderMethodName. A
		/// database null yields the type's empty value from SqlTypeMapper, or leaves the byte array
		/// unset.
		/// </summary>
		private string GetValueLine(SqlOutputField field)
		{
			switch (field.CLRTypeName)
			{
				case "Byte[]":
					return string.Format("{0}if (!reader.IsDBNull({1})) {{ v.{3} = new byte[reader.GetBytes({2}, 0, null, 0, 0)]; reader.GetBytes({2}, 0, v.{3}, 0, v.{3}.Length); }}",
						_indent3, GetOrdinalPropertyName(field.Fieldname), GetOrdinalPropertyName(field.Fieldname), GetValuePropertyName(field.Fieldname));
				case "String":
					return string.Format("{0}v.{1} = reader.IsDBNull({2}) ? {3} : reader.GetString({4}).TrimEnd();",
						_indent3, GetValuePropertyName(field.Fieldname), GetOrdinalPropertyName(field.Fieldname), SqlTypeMapper.GetEmptyValue(field.CSharpTypeName),
						GetOrdinalPropertyName(field.Fieldname));
				default:
					return string.Format("{0}v.{1} = reader.IsDBNull({2}) ? {3} : reader.{4}({5});",
						_indent3, GetValuePropertyName(field.Fieldname), GetOrdinalPropertyName(field.Fieldname), SqlTypeMapper.GetEmptyValue(field.CSharpTypeName),
						GetReaderMethodName(field.CLRTypeName), GetOrdinalPropertyName(field.Fieldname));
			}
		}

		private string Using()
		{
			StringBuilder builder = new StringBuilder();

			bool first = true;
			foreach (string name in _usings)
			{
				if (!first) builder.Append("\n");
				first = false;

				builder.AppendFormat("using {0};", name);
			}

			return builder.ToString();
		}

		private string ConstructorStart(SqlParameter[] parameters)
		{
			if (parameters.Length == 0)
			{
				return "/*";
			}

			return string.Empty;
		}

		private string ConstructorEnd(SqlParameter[] parameters)
		{
			if (parameters.Length == 0)
			{
				return "*/";
			}

			return string.Empty;
		}

		private string ConstructorParams(SqlParameter[] parameters)
		{
			string constructorParams = string.Empty;

			foreach( SqlParameter p in parameters)
			{
				constructorParams += string.Format(", {0} {1}", SqlTypeMapper.GetCSharpTypeName(p.SqlDbType), GetVariableName(p.ParameterName));
			}

			if (constructorParams.Length > 2)
				constructorParams = constructorParams.Substring(2);			// remove first ","

			return constructorParams;
		}

		private string ConstructorBody(SqlParameter[] parameters)
		{
			StringBuilder builder = new StringBuilder();

			bool first = true;
			foreach ( SqlParameter p in parameters)
			{
				if (!first) builder.Append("\n");
				first = false;

				builder.AppendFormat("{0}this.{1} = {2};", _indent3, GetParamPropertyName(p.ParameterName), GetVariableName(p.ParameterName));
			}

			return builder.ToString();
		}

		private string ParamProperties(SqlParameter[] parameters)
		{
			StringBuilder builder = new StringBuilder();
			bool first = true;

			foreach ( SqlParameter p in parameters)
			{
				if (!first) builder.Append("\n\n");
				first = false;

				builder.AppendFormat("{0}private {1} _{2};", _indent2, SqlTypeMapper.GetCSharpTypeName(p.SqlDbType), GetParamPropertyName(p.ParameterName));
			}
			foreach ( SqlParameter p in parameters)
			{
				if (!first) builder.Append("\n\n");
				first = false;

				builder.AppendFormat("{0}/// <summary>\n", _indent2 );
				builder.AppendFormat("{0}/// Input value for the parameter '{1}'.\n", _indent2, p.ParameterName );
				builder.AppendFormat("{0}/// </summary>\n", _indent2 );
				builder.AppendFormat("{0}public {1} {2}\n", _indent2, SqlTypeMapper.GetCSharpTypeName(p.SqlDbType), GetParamPropertyName(p.ParameterName));
				builder.AppendFormat("{0}{{\n", _indent2);
				builder.AppendFormat("{0}get {{ return _{1}; }}\n", _indent3, GetParamPropertyName(p.ParameterName) );
				builder.AppendFormat("{0}set {{ _{1} = value; }}\n", _indent3, GetParamPropertyName(p.ParameterName) );
				builder.AppendFormat("{0}}}", _indent2);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Builds a string.Format call in which slot {0} is the template's StoredProcedure and
		/// slots {1}..{n} are the parameter properties. For two parameters A and B:
		/// string.Format("{0} ({1}, {2})", StoredProcedure, Param_A, Param_B); for none: "{0} ()".
		/// </summary>
		private string ToParameterString(SqlParameter[] parameters)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("string.Format(\"{0} (");
			if (parameters.Length > 0)
			{
				builder.Append("{1}");
				for(int i=1; i<parameters.Length; i++)
				{	
					// The tripled braces produce literal braces around the number, e.g. i=1 gives
					// ", {2}".
					builder.AppendFormat(", {{{0}}}", i + 1);
				}
			}
			builder.Append(")\", StoredProcedure");
			foreach( SqlParameter p in parameters)
			{
				builder.AppendFormat(", {0}", GetParamPropertyName(p.ParameterName));
			}
			builder.Append(")");

			return builder.ToString();
		}

		/// <summary>
		/// Each generated parameter starts as DBNull.Value, so an unset value is sent as NULL.
		/// SetParameterValuesBody later assigns values by the same indices, so both must keep the
		/// parameters in the same order.
		/// </summary>
		private string GetParametersBody(SqlParameter[] parameters)
		{
			StringBuilder builder = new StringBuilder();

			if (parameters.Length == 0)
			{
				builder.AppendFormat("{0}return null;", _indent3);
			}
			else
			{
				builder.Append(string.Format("{0}SqlParameter[] parameters = new SqlParameter[{1}];\n", _indent3, parameters.Length));
				int count = 0;
				foreach (SqlParameter p in parameters)
				{
					builder.AppendFormat("{0}parameters[{1}] = new SqlParameter(\"{2}\", {3});\n", 
										   _indent3, count, p.ParameterName, GetSqlParameterConstructor(p));
					builder.AppendFormat("{0}parameters[{1}].Value = DBNull.Value;\n", _indent3, count);
					count++;
				}
				builder.AppendFormat("{0}return parameters;", _indent3 );
			}

			return builder.ToString();
		}

		/// <summary>
		/// A positive size is passed on, e.g. NVarChar with size 50 becomes "SqlDbType.NVarChar,
		/// 50"; zero or negative sizes are omitted.
		/// </summary>
		private string GetSqlParameterConstructor(SqlParameter p)
		{
			int size = p.Size;
			if (size > 0)
			{
				return string.Format("SqlDbType.{0}, {1}", p.SqlDbType, size);
			}

			return string.Format("SqlDbType.{0}", p.SqlDbType);
		}
		
		private string SetParameterValuesBody(SqlParameter[] parameters)
		{
			StringBuilder builder = new StringBuilder();

			bool first = true;
			int count = 0;
			foreach ( SqlParameter p in parameters)
			{
				if (!first) builder.Append("\n");
				first = false;

				builder.AppendFormat("{0}parameters[{1}].Value = this.{2};", _indent3, count, GetParamPropertyName(p.ParameterName));
				count++;
			}

			return builder.ToString();
		}
		/*
			=========================================================
			Naming Conventions
			=========================================================
		*/
		protected virtual string ClassName(string procedureName)
		{
			// Drops the first two characters of the procedure name, e.g. "upOrders" becomes
			// "Orders"; a name shorter than two characters throws ArgumentOutOfRangeException.
			return procedureName.Remove(0, 2);
		}

		protected virtual string GetParamPropertyName(string sqlParameterName)
		{
			// Drops the leading character, such as the @ of the parameter name, e.g. "@CustomerId"
			// becomes "Param_CustomerId"; unlike the other names, hyphens are kept here.
			return _paramPrefix + sqlParameterName.Remove(0,1);
		}
		
		protected virtual string GetOrdinalPropertyName(string sqlColumnName)
		{
			return _colPrefix + SafeString(sqlColumnName);
		}

		protected virtual string GetValuePropertyName(string sqlColumnName)
		{
			return SafeString(sqlColumnName);
		}
		
		protected virtual string GetVariableName(string sqlParameterName)
		{
			// Strips the leading character, then prefixes "x" when the rest does not start with a
			// letter, e.g. "@1st" becomes "x1st". A bare "@" leaves an empty string, and indexing
			// it throws IndexOutOfRangeException.
			string variableName = sqlParameterName.Remove(0,1);
			
			if(!char.IsLetter(variableName[0]))
				variableName = "x" + variableName;

			return SafeString(variableName);
		}

		private string SafeString(string input)
		{
			// Only hyphens are replaced; spaces and other characters not valid in identifiers pass
			// through unchanged.
			return input.Replace('-', '_');
		}

		/// <summary>
		/// Produces a comment header separate from the template output, so callers must write it
		/// themselves if they want it.
		/// </summary>
		public virtual string GetHeader()
		{
			StringBuilder builder = new StringBuilder();

			builder.Append("// This is automatically generated by a tool.\n");
			// The connection is written into the header in its hidden-password form.
			SqlConnectionStringBuilder connection = new SqlConnectionStringBuilder(_connectionString);
			builder.AppendFormat("// Connection: {0}\n", Database.BuildConnectionString(connection.DataSource, connection.InitialCatalog,
				connection.IntegratedSecurity, connection.UserID, connection.Password, true));
			// The local time and the OS user name make the header differ between runs even for
			// identical procedures.
			builder.AppendFormat("// Time: {0}\n", DateTime.Now);
			builder.AppendFormat("// User: {0}\n", Environment.UserName);

			return builder.ToString();
		}

		/// <summary>
		/// Maps a CLR type name to a SqlDataReader getter by prefixing "Get", e.g. "Int32" becomes
		/// "GetInt32". Single maps to GetFloat and Object maps to GetValue, because the reader has
		/// no GetSingle or GetObject.
		/// </summary>
		private string GetReaderMethodName(string typeName)
		{
			string result = string.Empty;
			switch (typeName)
			{
				case "Single":
					result = "GetFloat";
					break;
				case "Object":
					result = "GetValue";
					break;
				default:
					result = "Get" + typeName;
					break;
			}

			return result;
		}


		/*
			=========================================================
			Properties
			=========================================================
		*/
		public string Namespace
		{
			get { return _namespace; }
			set { _namespace = value; }
		}

		/// <summary>
		/// Prefixes are read on every name lookup, so they must be set before Write or
		/// WriteToConsole to affect the output.
		/// </summary>
		public string ParamPrefix
		{
			get { return _paramPrefix; }
			set { _paramPrefix = value; }
		}

		public string OrdinalPrefix
		{
			get { return _colPrefix; }
			set { _colPrefix = value; }
		}

		/// <summary>
		/// Read-only reference to the live collection; names added through it appear in every
		/// wrapper generated afterwards.
		/// </summary>
		public StringCollection Usings
		{
			get { return _usings; }
		}
	}
}
