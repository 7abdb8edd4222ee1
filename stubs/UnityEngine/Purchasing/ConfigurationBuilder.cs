// Stand-in for Unity IAP's configuration: the purchasing module and the list of products the game declares.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Products are kept by id and type only: AddProduct ignores the store-specific ids, so each
	/// store id equals the product id, and Instance ignores its module.
	/// </summary>
	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule s_instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}
	}

	// Store-specific ids of one product (collection initializer form: { { id, stores }, ... })
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		Dictionary<string, string> m_dic = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
				m_dic[store] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_dic.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_dic.GetEnumerator(); }
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> m_products = new List<ProductDefinition>();

		ConfigurationBuilder() { }

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			m_products.RemoveAll(p => p.id == id);
			m_products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}
}
