/*
 * The static constructor builds the single VipFactory that Instance returns; the private
 * constructor blocks other instances.
 */
using RealBasketball.Screens.Vip;

public class VipFactory
{
	//
	// Singleton
	//
	private static VipFactory _instance;
	private VipFactory() { /* Constructor */ }
	static VipFactory() { _instance = new VipFactory(); } 
	public static VipFactory Instance { get { return _instance; } }
}
