/*
 * Listens to Unity's log stream while the object lives and sorts messages into log, warning and
 * error lists. Every type other than Log and Warning, such as errors, asserts and exceptions, goes
 * to errors. A repeated message only raises the count of its first entry, which keeps the first
 * stack trace.
 */
using UnityEngine;
using System.Collections.Generic;

public class LogCather : MonoBehaviour {
	public class LogItem {
		public string log;
		public int count;
		public string stack;
	}

	public static LogCather instance;

	public List<LogItem> errorOutput = new List<LogItem>();
	public List<LogItem> warningOutput = new List<LogItem>();
	public List<LogItem> logOutput = new List<LogItem>();

	void Awake(){
		instance = this;
		DontDestroyOnLoad(gameObject);
		Application.logMessageReceived += OnLogMessageReceived;
	}

	void OnDestroy(){
		Application.logMessageReceived -= OnLogMessageReceived;
	}

	void OnLogMessageReceived(string log, string stack, LogType type){
		List<LogItem> output = logOutput;
		if(type == LogType.Warning){
			output = warningOutput;
		}else if(type != LogType.Log){
			output = errorOutput;
		}
		for(int i = 0; i < output.Count; i++){
			if(output[i].log == log){
				output[i].count++;
				return;
			}
		}
		LogItem item = new LogItem();
		item.log = log;
		item.count = 1;
		item.stack = stack;
		output.Add(item);
	}
}
