/*
 * Registers types under names and turns objects into strings.
 */
namespace NortaTec.Adventures.Data.DataPersistance.Interfaces {
	public interface IObjectToStringMapping {
		void RegisterType<T>(string name);
		string ObjectToString<T>(T data);
	}
}
