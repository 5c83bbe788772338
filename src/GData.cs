/*
 * Holds one JSON data table in memory and answers lookups by row, record ID and column.
 * AnalyzeJson or AnalyzeJson2 must run first: they store each record after the header element as a
 * GDataLine and build name-to-column and ID-to-row maps before notifying DelegetManager. The value
 * getters route through GetDataLineByRow and GDataLine.GetData; a bad row or column index logs a
 * warning and returns a default from createInstance rather than throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

[Serializable]
public class GDataLine
{
	/// <summary>
	/// Values in column order as LitJson's reader produced them, such as int, long, double, string
	/// or bool.
	/// </summary>
	public object[] m_Line=null;

	public T GetData<T>(int field)
	{
		if (field >= 0 && field < m_Line.Length)
		{
			// The cast unboxes, so T must match the stored type exactly: a JSON 5 is stored as
			// int, so GetData<int> works while GetData<long> or GetData<float> throws
			// InvalidCastException.
			return (T)m_Line[field];
		}
		Debug.LogWarning("******GDataLine.GetData******:" + field + " error!");
		return GData.createInstance<T>();
	}
}

/// <summary>
/// Json 解析器
/// </summary>
[Serializable]
public class GData
{
	/// <summary>
	/// 数据内容
	/// </summary>
	private GDataLine[] m_Data=null;

	/// <summary>
	/// 每列属性索引
	/// </summary>
	private Dictionary<string, int> m_FieldName=null;
  
	/// <summary>
	/// 数据ID索引
	/// </summary>
	private Dictionary<int, int> m_Index=null;

	public static T createInstance<T>()
	{
		if (typeof(T) == typeof(string))
		{
			// Activator cannot build a string, which has no parameterless constructor, so string
			// gets empty text; value types get their zero value.
			return (T)(object)string.Empty;
		}
		else
		{
			return Activator.CreateInstance<T>();
		}
	}

	/// <summary>
	/// 获取数据总行数
	/// </summary>
	/// <returns></returns>
	public int GetDataCount()
	{
		// Counts data rows only; the header element is not included.
		return m_Data.Length;
	}

  /// <summary>
  /// 检测ID是否存在
  /// </summary>
  /// <param name="indexID"></param>
  /// <returns></returns>
  public bool HasIndexID(int indexID)
  {
    return m_Index.ContainsKey(indexID);
  }

	/// <summary>
	/// 根据行号获取一行数据
	/// </summary>
	/// <param name="row"></param>
	/// <returns></returns>
	public GDataLine GetDataLineByRow(int row)
	{
		GDataLine _Value = null;
		if (row >= 0 && row < m_Data.Length)
		{
			_Value = m_Data[row];
		}		
		return _Value;
	}

	/// <summary>
	/// 根据ID获取一行数据
	/// </summary>
	/// <param name="indexID"></param>
	/// <returns></returns>
	public GDataLine GetDataLineByID(int indexID)
	{
		int row = 0;
		// TryGetValue leaves row at 0 for an absent ID, so an unknown ID returns the first data
		// row instead of null; check with HasIndexID first when that matters.
		m_Index.TryGetValue(indexID, out row);
		return GetDataLineByRow(row);
	}
    
	/// <summary>
	/// 根据行号和属性名获取某一属性值
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="row"></param>
	/// <param name="name"></param>
	/// <returns></returns>
	public T GetDataByNameByRow<T>(int row, string name)
	{
		GDataLine _Line = GetDataLineByRow(row);
		if (_Line != null && !string.IsNullOrEmpty(name))
		{
			// Only null or empty names take the warning path; a name missing from the header
			// throws KeyNotFoundException.
			int _Field = m_FieldName[name];
			return _Line.GetData<T>(_Field);
		}
		else
		{
			Debug.LogWarning("****** GetDataByName is null ******:" + row +" name="+name+ " error!");
			return createInstance<T>();
		}
	}

	/// <summary>
	/// 根据ID和属性名获取某一属性值
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="indexID"></param>
	/// <param name="name"></param>
	/// <returns></returns>
	public T GetDataByNameByID<T>(int indexID, string name)
	{
		int row = 0;
		m_Index.TryGetValue(indexID, out row);
		return GetDataByNameByRow<T>(row, name);
	}

	/// <summary>
	/// 根据行号和属性ID获取某一属性值
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="row"></param>
	/// <param name="field"></param>
	/// <returns></returns>
	public T GetDataByFieldByRow<T>(int row, int field)
	{
		GDataLine _Line = GetDataLineByRow(row);
		if (_Line != null)
		{
			return _Line.GetData<T>(field);
		}
		else
		{
			Debug.LogWarning("****** GetDataByField is null ******:" + row + " field=" + field + " error!");
			return createInstance<T>();
		}
	}

	/// <summary>
	/// 根据ID和属性ID获取某一属性值
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="indexID"></param>
	/// <param name="field"></param>
	/// <returns></returns>
	public T GetDataByFieldByID<T>(int indexID, int field)
	{	
		int row = 0;
		m_Index.TryGetValue(indexID, out row);
		return GetDataByFieldByRow<T>(row, field);
	}    

	/// <summary>
	/// 根据属性名获取属性ID
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public int GetFieldByName(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogWarning("****** GetFieldByName is null ******:" + name);
			// 0 is also the first column's index, so this return can't be told apart from a real
			// match.
			return 0;
		}
		else
		{
			return m_FieldName[name];
		}
	}

	/// <summary>
	/// 解析Json数据
	/// </summary>
	/// <param name="obj"></param>
	public void AnalyzeJson(object obj)
	{
		string content =obj.ToString();
    // Expects e.g. [["ID","Name"],{"ID":1,"Name":"a"}]: element 0 holds the column names, each
    // later element is one record. At least the header element must exist, or jsonObject[0]
    // throws.
    JsonData jsonObject = JsonMapper.ToObject(content);
    
    //得到第一行，数据的属性
    JsonData first = jsonObject[0];

    //属性长度
    int field_count = first.Count;

		//初始化属性索引
		m_FieldName = new Dictionary<string, int>();
		m_Index = new Dictionary<int, int>();

		for (int i = 0; i < field_count; i++)
		{
			m_FieldName.Add((string)first[i], i);
		}

		// One slot fewer than elements because element 0 is the header; a header-only array gives
		// an empty table.
		int data_count = jsonObject.Count;

		//初始化数据
		m_Data = new GDataLine[data_count - 1];

    //从第二行开始循环
    for (int i = 1; i < data_count; i++)
    {
      JsonData data = jsonObject[i];
			GDataLine dataLine=new GDataLine();

			dataLine.m_Line = new object[field_count];
			int field_index = 0;

      //使用Json的解析器分析当前一行数据
			JsonReader reader = new JsonReader(data.ToJson());
      while (reader.Read())
      {
        // Token names are compared as text; only these three are dropped, so array tokens in a
        // nested value would be stored as values too.
        var value = reader.Token.ToString();

        //value是数据内容，如果是 PropertyName，ObjectStart，ObjectEnd这三个将被过滤
				if (value.Equals("PropertyName") || value.Equals("ObjectStart") || value.Equals("ObjectEnd"))
				{
					continue;
				}
				else
				{					
					//value不是这三个的，就是数据，添加到m_Line数组中
					dataLine.m_Line[field_index] = reader.Value;

					// Values are placed by position, not by property name, so each record's
					// property order must match the header; extra values overrun m_Line.
					field_index++;
				}
      }
            
      int row = i - 1;

			// Each record needs an integer ID property; a duplicate ID makes Add throw, leaving
			// the table half built.
			m_Index.Add((int)data["ID"], row);
			m_Data[row] = dataLine;
    }

		DelegetManager.DoLoadingDataComplete();
	}


  /// <summary>
  /// 解析Json数据
  /// </summary>
  /// <param name="content"></param>
	public void AnalyzeJson2(string content)
  {
    // Same parsing as AnalyzeJson, but the JSON text is passed directly.
    JsonData jsonObject = JsonMapper.ToObject(content);
    
    //得到第一行，数据的属性
    JsonData first = jsonObject[0];

    //属性长度
    int field_count = first.Count;

    //初始化属性索引
    m_FieldName = new Dictionary<string, int>();

    m_Index = new Dictionary<int, int>();

    for (int i = 0; i < field_count; i++)
    {
      m_FieldName.Add((string)first[i], i);
    }

    int data_count = jsonObject.Count;

		//初始化数据
    m_Data = new GDataLine[data_count - 1];

    //从第二行开始循环
    for (int i = 1; i < data_count; i++)
    {
      JsonData data = jsonObject[i];
      
      GDataLine dataLine = new GDataLine();
      dataLine.m_Line = new object[field_count];
      int field_index = 0;

      //使用Json的解析器分析当前一行数据
      JsonReader reader = new JsonReader(data.ToJson());
      while (reader.Read())
      {
        var value = reader.Token.ToString();


        //value是数据内容，如果是 PropertyName，ObjectStart，ObjectEnd这三个将被过滤
        if (value.Equals("PropertyName") || value.Equals("ObjectStart") || value.Equals("ObjectEnd"))
        {
          continue;
        }
        else
        {
          //value不是这三个的，就是数据，添加到m_Line数组中
					dataLine.m_Line[field_index] = reader.Value;

          field_index++;
        }
      }
            
      int row = i - 1;

      m_Index.Add((int)data["ID"], row);
      m_Data[row] = dataLine;
    }

		DelegetManager.DoLoadingDataComplete();


	}

	public void AnalyzeXml(string content)
	{

	}

  public void AnalyzeStream(string content)
  {
    
  }
}
