/*
 * Parses JSON into a ClientServerConfig and overlays partial JSON onto an existing object. Merge
 * serializes the base to fsData, lays the addendum's top-level entries over it, and deserializes
 * the result into merged.
 */
using System.Collections.Generic;
using FullSerializer;

public static class ClientServerConfigExtensions
{
	public static ClientServerConfig FromJSON( string json )
	{
		fsSerializer serializer = new fsSerializer();
		fsData data = fsJsonParser.Parse( json );
		ClientServerConfig config = new ClientServerConfig();
		serializer.TryDeserialize<ClientServerConfig>( data, ref config );
		return config;
	}

	public static void Merge<T>( T @base, fsData addendumsF, ref T merged )
	{
		fsSerializer serializer = new fsSerializer();
		fsData baseData = MakeFsData( @base, serializer );
		fsData mergedData = Mergef( baseData, addendumsF );
		serializer.TryDeserialize<T>( mergedData, ref merged );
	}

	static fsData MakeFsData<T>( T @base, fsSerializer serializer )
	{
		fsData data = new fsData();
		serializer.TrySerialize<T>( @base, out data );
		return data;
	}

	/// <summary>
	/// Shallow: each top-level key in the addendum replaces the base entry whole, and keys absent
	/// from it keep their base values, so base {a:1, b:{x:1}} with addendum {b:{y:2}} gives {a:1,
	/// b:{y:2}}.
	/// </summary>
	static fsData Mergef( fsData baseF, fsData addendumF )
	{
		Dictionary<string, fsData> baseDictionary = baseF.AsDictionary;
		Dictionary<string, fsData> addendumDictionary = addendumF.AsDictionary;
		fsData merged = new fsData( baseDictionary );

		foreach ( KeyValuePair<string, fsData> entry in addendumDictionary )
			merged.AsDictionary[ entry.Key ] = entry.Value;

		return merged;
	}
}
