namespace Library.Bll{public class WordObserver{public int Length{get;set;}public int Position{get;set;}public WordEntity WordEnt{get;set;}public int Step{get{return Position+Length;}}public WordObserver(int
length,int position,WordEntity word){Length=length;Position=position;WordEnt=word;}}}
