-- Tabelas e procedimentos lidos pela camada TELVOVIO.Dados (pode ser carregado mais de uma vez).
SET client_min_messages = warning;
-- As datas são timestamp: o motor as lê como DateTime.

-- Feriados: FECODPRC 0 é nacional; os demais são o código da praça.
CREATE TABLE IF NOT EXISTS FERIADO (
    FEDTFER  timestamp NOT NULL,
    FECODPRC integer NOT NULL DEFAULT 0,
    PRIMARY KEY (FEDTFER, FECODPRC)
);

-- Alíquotas de IOF por período, em percentual.
CREATE TABLE IF NOT EXISTS ALIQUOTAIOC (
    IOCDTINI    timestamp           NOT NULL,
    IOCDTFIM    timestamp           NOT NULL,
    IOCFISFLAT  double precision NOT NULL DEFAULT 0,
    IOCFISDIA   double precision NOT NULL DEFAULT 0,
    IOCFISANO   double precision NOT NULL DEFAULT 0,
    IOCJURFLAT  double precision NOT NULL DEFAULT 0,
    IOCJURDIA   double precision NOT NULL DEFAULT 0,
    IOCJURANO   double precision NOT NULL DEFAULT 0,
    IOCALQIOCRD double precision NOT NULL DEFAULT 0,
    IOCLMTRED   double precision NOT NULL DEFAULT 0,
    PRIMARY KEY (IOCDTINI)
);

-- Cotações (taxa em percentual) de cada mercado Selic por data.
CREATE TABLE IF NOT EXISTS COTACAO (
    COTMERCADO text             NOT NULL,
    COTDATA    timestamp           NOT NULL,
    COTTAXA    double precision NOT NULL,
    PRIMARY KEY (COTMERCADO, COTDATA)
);

CREATE OR REPLACE FUNCTION JD_SP_SELFERI()
RETURNS SETOF FERIADO LANGUAGE sql STABLE AS $$
    SELECT * FROM FERIADO ORDER BY FEDTFER, FECODPRC
$$;

CREATE OR REPLACE FUNCTION JD_SP_SELFERIEXISTE(pData timestamp, pCodPrc text)
RETURNS SETOF FERIADO LANGUAGE sql STABLE AS $$
    SELECT * FROM FERIADO
     WHERE FEDTFER::date = pData::date
       AND (FECODPRC = 0 OR FECODPRC = CASE WHEN pCodPrc ~ '^[0-9]+$' THEN pCodPrc::integer END)
$$;

CREATE OR REPLACE FUNCTION JD_SP_ALIQUOTAIOC_CONSULTAR()
RETURNS SETOF ALIQUOTAIOC LANGUAGE sql STABLE AS $$
    SELECT * FROM ALIQUOTAIOC ORDER BY IOCDTINI
$$;

-- pTipo diz qual data da operação é consultada (1 a data base, 2 a de amortização); ambas leem
-- a mesma tabela. Sem cotação devolve 0.
CREATE OR REPLACE PROCEDURE JD_SP_COTACAO_CONSULTAR(pTipo integer, pMercado text, pData timestamp,
                                                    INOUT pCotacao double precision)
LANGUAGE sql AS $$
    SELECT COALESCE((SELECT COTTAXA FROM COTACAO WHERE COTMERCADO = pMercado AND COTDATA::date = pData::date), 0)
$$;
