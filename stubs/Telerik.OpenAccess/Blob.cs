// Stands in for the ORM's Blob: binary content of a persistent member, owned by an object scope,
// read and written in chunks at a position.
namespace Telerik.OpenAccess
{
	using System;
	using System.Collections.Generic;

	public class Blob
	{
		private readonly List<byte> content = new List<byte>();

		public Blob( IObjectScope scope )
		{
		}

		public long Length
		{
			get { return content.Count; }
		}

		public void SetLength( int length )
		{
			if( length < content.Count )
				content.RemoveRange( length, content.Count - length );
			else
				content.AddRange( new byte[ length - content.Count ] );
		}

		/// <summary>Reads up to buffer.Length bytes from the given position; returns how many were read.</summary>
		public int Read( byte[] buffer, int position )
		{
			return Read( buffer, position, buffer.Length );
		}

		public int Read( byte[] buffer, int position, int count )
		{
			int n = Math.Max( 0, Math.Min( count, content.Count - position ) );
			content.CopyTo( position, buffer, 0, n );
			return n;
		}

		public void Write( byte[] buffer, int position )
		{
			Write( buffer, position, buffer.Length );
		}

		public void Write( byte[] buffer, int position, int count )
		{
			if( position + count > content.Count )
				SetLength( position + count );
			for( int i = 0; i < count; i++ )
				content[ position + i ] = buffer[ i ];
		}
	}
}
