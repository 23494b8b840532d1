/*
 * A closed set of social account kinds, each carrying a key name that ToString returns; None is
 * simply null.
 */
namespace VelvoNia.Helpers {
	public sealed class SocialTypes {

		public const SocialTypes None = null;

		private readonly string name;


		private SocialTypes(int value, string name) {
			this.name = name;
		}

		public static readonly SocialTypes Parse = new SocialTypes(1, "player_id");
		public static readonly SocialTypes Facebook = new SocialTypes(2, "fb_id");
		public static readonly SocialTypes GameCenter = new SocialTypes(4, "gp_id");
		public static readonly SocialTypes GooglePlay = new SocialTypes(5, "gp2_id");

		public override string ToString() {
			return name;
		}
	}
}
